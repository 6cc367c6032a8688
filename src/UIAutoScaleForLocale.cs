/*
 * At Awake, scales the object by the current language's item-name factor. When a scale setting
 * exists, x and y take the factor and z is set to 1. With no setting, the scale is left untouched.
 */
using UnityEngine;

public class UIAutoScaleForLocale : MonoBehaviour
{
    enum Type
    {
        ItemName,
    }
    [SerializeField] Type m_scaleType = Type.ItemName;

    void Awake()
    {
        MultiLangSupport.AutoScaleSetting scaleSet = SystemManager.Instance.multiLanguage.currentScaleSetting;

        if(scaleSet != null)
        {
            // The default of 1 applies only if m_scaleType matches no case.
            float value = 1.0f;
            switch(m_scaleType)
            {
                case Type.ItemName:
                    value = scaleSet.ItemName;
                    break;
            }

            transform.localScale = new Vector3(value, value, 1f);
        }
    }
}
