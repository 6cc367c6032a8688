/*
 * One serialized intro-screen entry, shown only when targetOS matches the platform (None matches
 * any) and serviceType is Common or the current service.
 */
using UnityEngine;

[System.Serializable]
public class IntroLogoInfo
{
    // 서비스 타입에 따라서, 로고 출력을 다르게 하기 위해 추가함.
    public ServiceType serviceType;

    public enum OS
    {
        None,
        Android,
        iOS
    }

    public OS targetOS = OS.None;

    public bool isMovie;

    /// <summary>
    /// For a movie entry this is the movie path passed to full-screen playback; otherwise it is the
    /// image file.
    /// </summary>
    public string imagePath;
    public Color backColor;

    public bool showRatingMark = false;
    public string ratingMarkPath = string.Empty;
    public float fadeTime;
    public float showingTime;
}
