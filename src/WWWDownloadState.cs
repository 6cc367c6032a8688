/// <summary>
/// State of a download handle. A handle starts in progress (NONE and its other names), then ends in
/// Success or Failure.
/// </summary>
public enum WWWDownloadState
{
	NONE,
	LOADING = NONE,
	Loading = NONE,
	PENDING = NONE,
	WWW_LOADING = NONE,
	NotReady = NONE,
	DOWNLOADING = NONE,
	Downloading = NONE,
	IN_PROGRESS = NONE,
	Success,
	Failure,
}
