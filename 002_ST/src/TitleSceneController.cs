/*
 * Controls title-screen ambience: each frame it turns firefly emission on at night and off by day,
 * judging the hour from the sky's time of day, and it lets callers show or hide the credit
 * objects.
 */
using UnityEngine;

public class TitleSceneController : MonoBehaviour
{
    // cameraLocator
    public Transform TitleCameraLocator;
    public Transform CreditCameraLocator;

    // objects
    public GameObject CreditObjects;

    // skies
    public Sky MySky;

    // 蛍
    public ParticleSystem[] Fireflys;

    // コンストラクタ
    public TitleSceneController()
    {
    }

    // 夜?
    public bool IsNight()
    {
        if (MySky != null)
        {
            // Night wraps around midnight: 20 or 5 count as night, 12 does not, and both 6 and 18
            // count as night; without a sky it is always day.
            return MySky.Cycle.TimeOfDay >= 18 || MySky.Cycle.TimeOfDay <= 6;
        }
        return false;
    }

    // クレジットの表示
    public void SetCreditObjects(bool iIs)
    {
        CreditObjects.SetActive(iIs);
    }

    private void SetFireflysRate(float iRate)
    {
        foreach (ParticleSystem p in this.Fireflys)
        {
            p.emissionRate = iRate;
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        this.SetFireflysRate(this.IsNight() ? 40 : 0);
    }

    // Use this for initialization
    private void Awake()
    {
        this.SetFireflysRate(0);
    }
}
