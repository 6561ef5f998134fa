/*
 * Loads a named particle object through ResHelper, places it under a parent at a local position,
 * and returns a ParticlePro holding its transform, a newly added RenderQueueManage bound to the
 * panel, and its ParticleSystem.
 */
using UnityEngine;

public class ParticlePro
{
    /// <summary>
    /// 得到特效的坐标
    /// </summary>
    public Transform Partrans;
    /// <summary>
    /// 得到实例化后的对象
    /// </summary>
    public GameObject ParObj;
    /// <summary>
    /// 队列管理组件
    /// </summary>
    public RenderQueueManage RenderManage;
    /// <summary>
    /// 特效播放控制
    /// </summary>
    public ParticleSystem particleSystem;
    /// <summary>
    /// 销毁该对象
    /// </summary>
    public void DestroyThis()
    {
        // Unity's overloaded null check also treats an already destroyed object as null.
        if (ParObj != null)
        {
            GameObject.Destroy(ParObj);
        }
    }

}
public class ParticleManager
{
    /// <summary>
    /// 实例化特效对象
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <param name="panel">被挂载的panel</param>
    /// <param name="parent">父级物体</param>
    /// <param name="Position">初始物体坐标</param>
    /// <returns></returns>
    public static ParticlePro GetParticleInfo(ParticleName name,UIPanel panel, Transform parent, Vector3 Position)
    {
        ParticlePro pro = new ParticlePro();

        GameObject particle = ResHelper.Self.LoadParticle(name.ToString());
        if (particle != null)
        {
            pro.ParObj = particle;
            pro.Partrans = pro.ParObj.transform;
            pro.RenderManage = (RenderQueueManage)pro.ParObj.AddComponent(typeof(RenderQueueManage));
            // GetComponent gives null if the root has no ParticleSystem, so check this field
            // before use.
            pro.particleSystem = particle.GetComponent<ParticleSystem>();
            pro.Partrans.parent = parent;
            pro.Partrans.localPosition = Position;
            pro.RenderManage.panel = panel;
            return pro;
        }
        else
        {
            // Callers must null-check the result.
            return null;
        }
    }
}
