/*
 * Shows a user's icon once it is available. SetUser records the ID and enables the component.
 * Update then polls FacebookManager.LoadIcon each frame until it returns a texture, applies that
 * texture, shows the renderer and disables itself. Awake starts the component disabled, so no
 * polling happens before a user is set.
 */
using UnityEngine;
using ST;

public class UI_FacebookIcon : MonoBehaviour
{
    public Renderer Icon;

    private string mUserID;
    private bool mIsDownloaded;

    public bool IsDownloaded()
    {
        return mIsDownloaded;
    }

    public void SetUser(string iUserID)
    {
        // The same ID keeps the current icon and download state untouched.
        if(iUserID == mUserID)
        {
            return;
        }

        mUserID = iUserID;
        mIsDownloaded = false;
        // Re-enabling restarts the polling in Update for the new ID.
        enabled = true;
        UpdateStatus();
    }

    public void UpdateStatus()
    {
        if(Icon != null)
        {
            Icon.enabled = mIsDownloaded;
        }
    }

    void Awake()
    {
        mUserID = null;
        mIsDownloaded = false;
        enabled = false;
    }

    void Update()
    {
        if(Icon == null)
        {
            return;
        }

        if (mIsDownloaded)
        {
            enabled = false;
            return;
        }

        FacebookManager facebook = ST_Singleton<FacebookManager>.GetInstance();
        if (facebook == null)
        {
            return;
        }

        Texture icon = facebook.LoadIcon(mUserID);
        // No texture yet; the component stays enabled and tries again next frame.
        if(icon == null)
        {
            return;
        }

        Icon.material.mainTexture = icon;
        mIsDownloaded = true;
        UpdateStatus();

        enabled = false;
    }
}
