/*
 * Plays the appearance of a treasure box model once, starting on Awake: four coroutines run side
 * by side. The box shrinks from 5x to 1x scale over 0.8 s and turns about Y from 160° to -15° over
 * 3 s. Its child Animation is held stopped and played at 2 s, and an effect prefab is spawned at 4
 * s as a child of the box.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 마을 신화/보물상자 에니메이션 효과구현
/// 크기확대/회전
/// </summary>
public class TreasureBoxAnimation : MonoBehaviour
{
    private const float c_scaleTime = 0.8f;
    /// <summary>
    /// A small exponent pushes the curve to its end almost at once: at 0.08 s the fraction is 0.1,
    /// 0.1^0.03 ≈ 0.933, so the scale is already about 5 − 4×0.933 ≈ 1.27.
    /// </summary>
    private const float c_scaleTimePow = 0.03f;
    private static readonly Vector3 c_scaleStart = Vector3.one * 5f;
    private static readonly Vector3 c_scaleEnd = Vector3.one * 1f;

	private const float c_rotationTime = 3f;
	/// <summary>
	/// Same shaping for rotation: at 0.3 s (fraction 0.1), 0.1^0.04 ≈ 0.912 of the turn is done.
	/// </summary>
	private const float c_rotationTimePow = 0.04f;
    private static readonly Quaternion c_rotationStart = Quaternion.Euler(new Vector3(0, 160f, 0));
    private static readonly Quaternion c_rotationEnd = Quaternion.Euler(new Vector3(0, -15f, 0));

    private const float c_animationStartTime = 2f;

    private const string c_effectPath = "EffectPrefab/event/ef_event_openbox";
    private const float c_effectShowTime = 4f;

    [SerializeField]
    private Transform m_effectPosition = null;

    private Transform tform = null;
    private Animation anim = null;
    
    private void Awake()
    {
        tform = GetComponent<Transform>();
        anim = GetComponentInChildren<Animation>();

        StartCoroutine(ScaleAnim());
        StartCoroutine(RotationAnim());
        StartCoroutine(ModelAnimation());
        StartCoroutine(ShowEffect());
    }

    // 크기확대
    IEnumerator ScaleAnim()
    {
        float startTime = Time.time;
        tform.localScale = c_scaleStart;
        float elapsedTime;

        // The loop exits on the first frame past the duration, so the last interpolated value can
        // stop short; the line after the loop snaps to the exact end scale.
        while ((elapsedTime = Time.time - startTime) <= c_scaleTime)
        {
            float t = Mathf.Pow(elapsedTime / c_scaleTime, c_scaleTimePow);
            float valueForLerp = Mathf.Clamp(t, 0f, 1f);
            tform.localScale = Vector3.Lerp(c_scaleStart, c_scaleEnd, valueForLerp);

            yield return null;
        }

        tform.localScale = c_scaleEnd;
    }

    // 회전
    IEnumerator RotationAnim()
    {
        float startTime = Time.time;
        tform.localRotation = c_rotationStart;
        float elapsedTime;

        while ((elapsedTime = Time.time - startTime) <= c_rotationTime)
        {
            float t = Mathf.Pow(elapsedTime / c_rotationTime, c_rotationTimePow);
            float valueForLerp = Mathf.Clamp(t, 0f, 1f);
            tform.localRotation = Quaternion.Lerp(c_rotationStart, c_rotationEnd, valueForLerp);

            yield return null;
        }

        tform.localRotation = c_rotationEnd;
    }

    // Model anim
    IEnumerator ModelAnimation()
    {
        // Stopped at once so the model stays still through the scale and rotation until the
        // delayed Play.
        anim.Stop();

        yield return new WaitForSeconds(c_animationStartTime);

        anim.Play();
    }

    IEnumerator ShowEffect()
    {
        yield return new WaitForSeconds(c_effectShowTime);

        GameObject effectPrefab = FileSystemUtil.Load(c_effectPath) as GameObject;
        GameObject effectObject = Instantiate(effectPrefab) as GameObject;
        Transform effectTransform = effectObject.transform;
        // Parenting to the box makes the effect follow its transform; the marker's localPosition
        // is used as the offset, and the layer is copied so the effect renders with the box.
        effectTransform.parent = tform;
        effectTransform.localPosition = m_effectPosition.localPosition;
        SystemUtil.SetLayerRecursively(effectObject, gameObject.layer);
    }
}
