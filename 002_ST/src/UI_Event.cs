/*
 * Shows one event in a list. SetUp stores the event as the parameter. UpdateStatus highlights the
 * background when the stored event equals the given one and shows its banner texture.
 */
using UnityEngine;
using ST;

public class UI_Event : BRIMEVO_ButtonGroup {
    public BRIMEVO_Switch Background;
    public Renderer Banner;

    public void SetUp(ServerTypes.Event iEvent)
    {
        base.SetUp();

        SetParameter(iEvent);
    }

    public void UpdateStatus(ServerTypes.Event iEvent)
    {
        ServerTypes.Event target = GetParameter<ServerTypes.Event>();
        // With no stored event, both the highlight and the banner are turned off.
        if(target == null)
        {
            Background.SetValue(false);
            Banner.enabled = false;
            return;
        }

        Background.SetValue(target == iEvent);

        // A null banner hides the renderer instead of leaving the previous texture on screen.
        Texture2D texture = target.GetBanner();
        if(texture != null)
        {
            Banner.enabled = true;
            Banner.material.mainTexture = texture;
        }
        else
        {
            Banner.enabled = false;
        }
    }
}
