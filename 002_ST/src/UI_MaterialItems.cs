/*
 * Shows one icon per material item type in the last surfing result, laid out left to right Offset
 * apart, each with an xN count label. Icons are created the first time a type appears and are kept
 * in a dictionary, so later calls only update the counts.
 */
using UnityEngine;
using ST;
using System.Collections.Generic;

public class UI_MaterialItems : MonoBehaviour
{
    public float Offset;

    private Dictionary<MaterialItemType, Transform> mMaterialItems;

    public void UpdateItems()
    {
        MainResult result = SurfingManager.GetResult();
        if (result != null)
        {
            // order counts the position in the result's key order. A type's icon is placed where
            // the type stood when the icon was first created.
            int order = 0;
            foreach (MaterialItemType type in result.GetMaterialItems().Keys)
            {
                if (!mMaterialItems.ContainsKey(type))
                {
                    string folderPath = string.Format("MaterialIcons/Material_{0:000}", (int)type);
                    Transform icon = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(folderPath, transform);
                    mMaterialItems.Add(type, icon);
                    // With Offset 80, the third type sits at x = 160.
                    icon.localPosition = Vector3.right * (Offset * order);
                }

                Transform item = mMaterialItems[type];
                if (item != null)
                {
                    BRIMEVO_String label = item.GetComponentInChildren<BRIMEVO_String>();
                    if (label != null)
                    {
                        // A count of 3 shows as x3.
                        string text = string.Format("x{0}", result.GetMaterialItem(type));
                        label.SetString(text);
                    }
                }
                order++;
            }
        }
    }

    void Awake()
    {
        mMaterialItems = new Dictionary<MaterialItemType, Transform>();
    }
}
