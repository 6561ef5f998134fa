/*
 * Component on the role prefab that caches its own transform, the child "ani" with its
 * SkeletonAnimation, and an optional "shadow" child, and plays animations on the skeleton's state.
 */
using UnityEngine;

public class roleAni : MonoBehaviour
{

    [HideInInspector]
    public Transform tranSelf;
    [HideInInspector]
    public SkeletonAnimation Ani;

    [HideInInspector]
    public Transform tranAni;

    GameObject objShadow;
    bool haveInitShadow = false;

    void Awake()
    {
        Init();
    }


    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {

        // The lookups run only once; the tranSelf check lets Awake and later callers invoke Init
        // repeatedly without effect.
        if (tranSelf == null)
        {
            tranSelf = transform;

            tranAni = tranSelf.FindChild("ani");
            Ani = tranAni.GetComponent<SkeletonAnimation>();

        }
    }

    public void SetShadow(bool vis)
    {
        // The shadow child is searched for only once, so a prefab without one is not searched
        // again on later calls.
        if (objShadow == null && !haveInitShadow)
        {
            haveInitShadow = true;
            Transform shadowTran = tranSelf.FindChild("shadow");
            if (shadowTran != null)
            {
                objShadow = shadowTran.gameObject;
            }
        }

        if (objShadow != null)
        {
            objShadow.SetActive(vis);
        }
    }

    public Material CurrMaterial;

    /// <summary>
    /// Sets the animation.
    /// </summary>
    /// <param name="trackIdx">Track idx.</param>
    /// <param name="ainName">Ain name.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public void SetAnimation(int trackIdx, string ainName, bool loop)
    {
        try
        {
            if (loop)
            {
                Ani.state.SetAnimation(trackIdx, ainName, loop);
            }
            else
            {
                // A non-looping animation is followed by a looping random idle queued on the same
                // track, with the entry's Time passed as the delay.
                Spine.TrackEntry entry = Ani.state.SetAnimation(trackIdx, ainName, loop);
                Ani.state.AddAnimation(trackIdx, RoleAniName.Idle, true, entry.Time);
            }
        }
        catch (System.Exception)
        {

            Debug.LogError(string.Format("Error:not found ainName;role={0},aniname={1}", Ani.skeletonDataAsset.name, ainName));
        }
    }
}
