using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Shared helpers: layers, UI strings, platform calls (spinner, URLs, web view, push, banner),
/// movement casts and time formats. File and resource helpers live in FileSystemUtil.
/// </summary>
public static class SystemUtil
{
	public enum PriceType
	{
		SKT = 10,
	}

	const float c_dropHeight = 10f;
	const float c_rayHeight = 1000f;

	static bool isAndroid { get { return Application.platform == RuntimePlatform.Android; } }

	#region layer
	public static void SetLayerRecursively(this GameObject obj, int layer)
	{
		if (obj == null) return;
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively(child.gameObject, layer);
	}

	public static void SetLayerRecursively(this GameObject obj, TagLayerID layer)
	{
		SetLayerRecursively(obj, (int)layer);
	}

	public static void SetLayerRecursively(this Component comp, int layer)
	{
		if (comp == null) return;
		SetLayerRecursively(comp.gameObject, layer);
	}

	public static void SetLayerRecursively(this Component comp, TagLayerID layer)
	{
		SetLayerRecursively(comp, (int)layer);
	}
	#endregion

	#region strings
	public static bool StringIsNullOrEmpty(string str)
	{
		return string.IsNullOrEmpty(str);
	}

	/// <summary>
	/// Table text keeps line breaks escaped ("\n" as two characters); they become real breaks.
	/// </summary>
	public static string ConvertJalvizoUIString(string str)
	{
		if (str == null) return string.Empty;
		return str.Replace("\\n", "\n");
	}

	/// <summary>
	/// Drops the sprite text colour tags ("[#rrggbb]").
	/// </summary>
	public static string RipJalvizoUIStringTags(string str)
	{
		if (str == null) return string.Empty;
		return Regex.Replace(str, @"\[#[0-9A-Fa-f]{6}\]", string.Empty);
	}

	/// <summary>
	/// Turns each "%d" into the next format placeholder: "%d of %d" gives "{0} of {1}".
	/// </summary>
	public static string ConvertIntWildcardCpp2Csharp(string str)
	{
		if (str == null) return string.Empty;
		StringBuilder sb = new StringBuilder();
		int index = 0;
		int pos = 0;
		int found;
		while ((found = str.IndexOf("%d", pos, StringComparison.Ordinal)) >= 0)
		{
			sb.Append(str, pos, found - pos);
			sb.Append('{').Append(index++).Append('}');
			pos = found + 2;
		}
		sb.Append(str, pos, str.Length - pos);
		return sb.ToString();
	}

	/// <summary>
	/// Replaces every occurrence of wildcard with the given C# format text.
	/// </summary>
	public static string ConvertIntWildcardCpp2Csharp(string str, string wildcard, string csharpFormat)
	{
		if (str == null) return string.Empty;
		return str.Replace(wildcard, csharpFormat);
	}

	/// <summary>
	/// Indents every line by one blank so it lines up after the label column.
	/// </summary>
	public static string AddBlanckText(string str)
	{
		return PrefixLines(str, " ");
	}

	/// <summary>
	/// Puts ": " before every line, for the value column.
	/// </summary>
	public static string AddColonText(string str)
	{
		return PrefixLines(str, ": ");
	}

	static string PrefixLines(string str, string prefix)
	{
		if (string.IsNullOrEmpty(str)) return str;
		string[] lines = str.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].Length > 0)
				lines[i] = prefix + lines[i];
		}
		return string.Join("\n", lines);
	}

	/// <summary>
	/// trimmed is the text cut to maxLength; length is the length of the whole text.
	/// </summary>
	public static void CheckAndTrimNameString(string text, int maxLength, out string trimmed, out int length)
	{
		if (text == null) text = string.Empty;
		length = text.Length;
		trimmed = (length > maxLength) ? text.Substring(0, maxLength) : text;
	}

	public static void ReduceText(SpriteText text, float width, float minSize)
	{
		if (text == null) return;
		text.ReduceText(width, minSize);
	}

	public static bool HaveExtension(string path, string extension)
	{
		if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(extension)) return false;
		return path.EndsWith(extension, StringComparison.OrdinalIgnoreCase);
	}

	public static string RemoveExtension(string path)
	{
		if (string.IsNullOrEmpty(path)) return path;
		int dot = path.LastIndexOf('.');
		int slash = path.LastIndexOf('/');
		if (dot <= 0 || dot < slash) return path;
		return path.Substring(0, dot);
	}
	#endregion

	#region time
	static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime MillisecondsToDateTime(long milliseconds, bool localTime)
	{
		DateTime dt = s_epoch.AddMilliseconds(milliseconds);
		return localTime ? dt.ToLocalTime() : dt;
	}

	public static string GetFormattedDateTimeString(DateTime dateTime, bool dateOnly)
	{
		return dateTime.ToString(dateOnly ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
	}
	#endregion

	#region platform
	public static void StartSpinner()
	{
		if (isAndroid) JalvizoAndroidBehavior.ShowProgressCircle();
	}

	public static void StopSpinner()
	{
		if (isAndroid) JalvizoAndroidBehavior.HideProgressCircle();
	}

	public static void OpenURL(string url)
	{
		if (isAndroid) JalvizoAndroidBehavior.OpenURL(url);
		else Application.OpenURL(url);
	}

	public static void ShowWebView(string url, params WebViewParamPair[] param)
	{
		if (isAndroid) JalvizoAndroidBehavior.ShowWebView(true, url, param);
		else Application.OpenURL(url);
	}

	/// <summary>
	/// The banner page is shown along the bottom of the screen for five seconds.
	/// </summary>
	public static void GetBannerDataAndShow(string url)
	{
		if (isAndroid) JalvizoAndroidBehavior.OpenBanner(url, Screen.width, Screen.height / 6, 0, 5);
	}

	public static void CloseBanner()
	{
		if (isAndroid) JalvizoAndroidBehavior.CloseBanner();
	}

	public static void RegistToPushServer(int uIdx)
	{
		if (!isAndroid) return;
		JalvizoAndroidBehavior.InitGCMPush();
		JalvizoAndroidBehavior.RegistPushService(uIdx.ToString(), SystemManager.Instance.PUODID);
	}

	public static string getCountryCode()
	{
		if (isAndroid) return JalvizoAndroidBehavior.getCountryCode();
		return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	public static void QuitOrStopApp()
	{
		Application.Quit();
	}

	public static void SendFunnelCode(int code)
	{
		PacketDef packet;
		if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.SendFunnel, out packet))
			((SendFunnelSR)packet).SendFunnelCode(code);
	}
	#endregion

	#region math
	public static void ShuffleArray<T>(T[] array, int iteration)
	{
		for (int n = 0; n < iteration; n++)
		{
			for (int i = array.Length - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = array[i];
				array[i] = array[j];
				array[j] = tmp;
			}
		}
	}

	/// <summary>
	/// Places trans on the orbit around pivot given by pitch and yaw at distance, looking at pivot.
	/// </summary>
	public static void PivotRotate(Transform trans, Vector3 pivot, float pitch, float yaw, float distance)
	{
		Quaternion rot = Quaternion.Euler(pitch, yaw, 0f);
		trans.position = pivot + rot * (Vector3.back * distance);
		trans.LookAt(pivot);
	}

	/// <summary>
	/// Keeps a screen point inside the screen so UI placed there stays visible.
	/// </summary>
	public static void nomalizeForScreenCoord(ref Vector3 screenPos)
	{
		screenPos.x = Mathf.Clamp(screenPos.x, 0f, Screen.width);
		screenPos.y = Mathf.Clamp(screenPos.y, 0f, Screen.height);
	}
	#endregion

	#region physics
	/// <summary>
	/// The point reached moving from src along dir for distance, stopping short (by radius) of the
	/// first hit on layerMask; drop puts it onto the collision below.
	/// </summary>
	public static Vector3 IntersectForMove(Vector3 src, Vector3 dir, float distance, float radius, Physics_CastType castType, bool drop, int layerMask)
	{
		Vector3 direction = dir;
		direction.y = 0f;
		if (direction.sqrMagnitude < 0.0001f)
			return drop ? GetDrop2Collision(src) : src;
		direction.Normalize();

		RaycastHit hit;
		bool hasHit;
		switch (castType)
		{
		case Physics_CastType.SphereCast:
			hasHit = Physics.SphereCast(src, radius, direction, out hit, distance, layerMask);
			break;
		case Physics_CastType.CapsuleCast:
			hasHit = Physics.CapsuleCast(src + Vector3.up * radius, src + Vector3.up * (radius * 2f), radius, direction, out hit, distance, layerMask);
			break;
		default:
			hasHit = Physics.Raycast(new Ray(src, direction), out hit, distance, layerMask);
			break;
		}

		float moveDist = hasHit ? Mathf.Max(0f, hit.distance - radius) : distance;
		Vector3 dest = src + direction * moveDist;
		return drop ? GetDrop2Collision(dest) : dest;
	}

	/// <summary>
	/// A point in a random direction from center, between minDistance and maxDistance away.
	/// </summary>
	public static Vector3 GetRandomIntersectForMove(Vector3 center, float radius, float minDistance, float maxDistance, Physics_CastType castType, int layerMask)
	{
		float angle = UnityEngine.Random.Range(0f, 360f);
		Vector3 dir = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
		float distance = UnityEngine.Random.Range(minDistance, maxDistance);
		return IntersectForMove(center, dir, distance, radius, castType, true, layerMask);
	}

	/// <summary>
	/// pos dropped up to 10 units onto the collision below it; unchanged when nothing is there.
	/// </summary>
	public static Vector3 GetDrop2Collision(Vector3 pos)
	{
		RaycastHit hit;
		if (Physics.Raycast(pos + Vector3.up, Vector3.down, out hit) && hit.distance <= c_dropHeight + 1f)
			return hit.point;
		return pos;
	}

	/// <summary>
	/// dest dropped onto the collision below, measured from the higher of the two points.
	/// </summary>
	public static Vector3 GetDrop2Collision(Vector3 src, Vector3 dest)
	{
		Vector3 top = dest;
		top.y = Mathf.Max(src.y, dest.y);
		Vector3 dropped = GetDrop2Collision(top);
		return (dropped == top) ? dest : dropped;
	}

	/// <summary>
	/// Where a vertical ray through point meets layerMask, or Vector3.zero when it meets nothing.
	/// </summary>
	public static Vector3 GetCollisionByVirticalRay(Vector3 point, int layerMask)
	{
		RaycastHit hit;
		Ray ray = new Ray(new Vector3(point.x, point.y + c_rayHeight, point.z), Vector3.down);
		if (Physics.Raycast(ray, out hit, c_rayHeight * 2f, layerMask))
			return hit.point;
		return Vector3.zero;
	}

	/// <summary>
	/// Whether anything on layerMask lies inside the box from min to max.
	/// </summary>
	public static bool testCollideCapsule(Vector3 min, Vector3 max, int layerMask)
	{
		float radius = Mathf.Min(max.x - min.x, max.z - min.z) * 0.5f;
		Vector3 top = new Vector3((min.x + max.x) * 0.5f, max.y + radius, (min.z + max.z) * 0.5f);
		RaycastHit hit;
		return Physics.CapsuleCast(top, top, radius, Vector3.down, out hit, max.y - min.y, layerMask);
	}
	#endregion
}
