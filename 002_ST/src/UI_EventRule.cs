/*
 * Shows one event rule page. SetUp stores the index, and UpdateStatus reads the attention text and
 * the rule text for that index from the game strings.
 */
using UnityEngine;
using ST;

public class UI_EventRule : MonoBehaviour
{
	private const string FORMAT_EVENT_RULE		= "Event_Rule_{0:000}";

    public SpriteText Attention;
    public SpriteText Text;

    private int mIndex;
	private Language mLanguage;

    public void SetUp(int iIndex)
    {
        mIndex = iIndex;
    }

    public void UpdateStatus()
    {
		ST_GameStrings strings = ST_Singleton<ST_GameStrings>.GetInstance();

        Attention.Text = strings.GetString("Event_Rule_Attention");
        // Index 3 reads the key Event_Rule_003.
        Text.Text = strings.GetString(string.Format(FORMAT_EVENT_RULE, mIndex));
    }

    void Awake()
    {
        mIndex = -1;
    }
}
