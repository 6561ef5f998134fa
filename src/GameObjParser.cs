/*
 * Rebuilds a GameObject hierarchy from a JSON tree in three passes. The first pass creates every
 * object inactive, adds its components and records its saved ID. The second fills each component's
 * fields through ComponentParser. The third applies each object's saved active flag. Filling waits
 * until every object exists, so parsers can resolve cross references through IDToObj. The static
 * lists and the ID map are shared state that is reset at the start of each FromJson call, so IDs
 * resolve only within the most recent load.
 */
using UnityEngine;
using System.Collections.Generic;
using MyJson;
using System;
using System.Linq;

//// <summary>
/// 物體自動序列化器
/// </summary>
public static class GameObjParser
{
    /// <summary>
    /// Pairs a created object with the active flag read from JSON, which is applied only after all
    /// filling is done.
    /// </summary>
    public class objActive
    {
        public GameObject obj;
        public bool act;
        public objActive(GameObject o, bool a)
        {
            obj = o; act = a;
        }
    }
    /// <summary>
    /// Pairs a component that is waiting to be filled with the JSON "param" object that holds its
    /// values.
    /// </summary>
    public class comParam
    {
        public Component com;
        public MyJson.JsonNode_Object json;
        public comParam(Component c, MyJson.JsonNode_Object j)
        {
            com = c; json = j;
        }
    }
    static List<objActive> objActArr = new List<objActive>();
    static List<comParam> comParArr = new List<comParam>();
    /// <summary>
    /// Keyed by the "_id" values read from JSON, not by the new objects' own instance IDs.
    /// </summary>
    static Dictionary<uint, GameObject> objIdDic = new Dictionary<uint, GameObject>();
    public static GameObject FromJson(MyJson.IJsonNode json, GameObject parent = null)
    {
        // The map keeps this load's objects after FromJson returns, so IDToObj keeps resolving
        // them until the next call.
        comParArr.Clear();
        objActArr.Clear();
        objIdDic.Clear();
        // Order matters: filling earlier would make IDToObj return null for objects not built yet,
        // and activating earlier would let Unity run Awake/OnEnable before the fields are set.
        GameObject r = ResumeGameObject((json as MyJson.JsonNode_Object), parent);
        FillGameObject();
        EnableGameObject();
        return r;
    }
    /// <summary>
    /// Turns a short type name into an added component, and returns null for unknown names so the
    /// caller skips them. Supporting a new component needs an entry here and a parser registered in
    /// ComponentParser.
    /// </summary>
    private static Component AddComponent(GameObject obj, string type)
    {
        //switch classname
        if (type.Equals("BoxCollider"))
            return obj.AddComponent<BoxCollider>();
        if (type.Equals("BoxCollider2D"))
            return obj.AddComponent<BoxCollider2D>();
        if (type.Equals("Light"))
            return obj.AddComponent<Light>();
        if (type.Equals("MeshFilter"))
            return obj.AddComponent<MeshFilter>();
        if (type.Equals("MeshCollider"))
            return obj.AddComponent<MeshCollider>();
        if (type.Equals("MeshRenderer"))
            return obj.AddComponent<MeshRenderer>();
        if (type.Equals("Rigidbody"))
            return obj.AddComponent<Rigidbody>();
        if (type.Equals("Transform"))
            return obj.AddComponent<Transform>();

        if (type.Equals("UIAnchor"))
            return obj.AddComponent<UIAnchor>();
        if (type.Equals("UIButton"))
            return obj.AddComponent<UIButton>();
        if (type.Equals("UIButtonScale"))
            return obj.AddComponent<UIButtonScale>();
        if (type.Equals("UICenterOnChild"))
            return obj.AddComponent<UICenterOnChild>();
        if (type.Equals("UIDragDropContainer"))
            return obj.AddComponent<UIDragDropContainer>();
        if (type.Equals("UIDragScrollView"))
            return obj.AddComponent<UIDragScrollView>();
        if (type.Equals("UIEventTrigger"))
            return obj.AddComponent<UIEventTrigger>();
        if (type.Equals("UIGrid"))
            return obj.AddComponent<UIGrid>();
        if (type.Equals("UIInput"))
            return obj.AddComponent<UIInput>();
        if (type.Equals("UILabel"))
            return obj.AddComponent<UILabel>();
        if (type.Equals("UIPanel"))
            return obj.AddComponent<UIPanel>();
        if (type.Equals("UIPlaySound"))
            return obj.AddComponent<UIPlaySound>();
        if (type.Equals("UIPopupList"))
            return obj.AddComponent<UIPopupList>();
        if (type.Equals("UIScrollBar"))
            return obj.AddComponent<UIScrollBar>();
        if (type.Equals("UIScrollView"))
            return obj.AddComponent<UIScrollView>();
        if (type.Equals("UISlider"))
            return obj.AddComponent<UISlider>();
        if (type.Equals("UISprite"))
            return obj.AddComponent<UISprite>();
        if (type.Equals("UITable"))
            return obj.AddComponent<UITable>();
        if (type.Equals("UITexture"))
            return obj.AddComponent<UITexture>();
        if (type.Equals("UIToggle"))
            return obj.AddComponent<UIToggle>();
        if (type.Equals("UIWidget"))
            return obj.AddComponent<UIWidget>();
        if (type.Equals("UIWrapContent"))
            return obj.AddComponent<UIWrapContent>();
        return null;
    }

    /// <summary>
    /// Builds one object and then its subtree depth first, queuing its components and its active
    /// flag for the later passes.
    /// </summary>
    private static GameObject ResumeGameObject(MyJson.JsonNode_Object json, GameObject parent, int dep = 0)
    {
        GameObject obj = new GameObject();
        obj.name = (string)(json["name"] as MyJson.JsonNode_ValueString);
        // The object stays inactive until EnableGameObject, so its components don't start up while
        // they still have default values.
        obj.SetActive(false);
        uint id = (uint)(json["_id"] as MyJson.JsonNode_ValueNumber);
        bool act = (bool)(json["active"] as MyJson.JsonNode_ValueNumber);
        // If an _id repeats, the later object overwrites the earlier entry and IDToObj returns the
        // later one.
        objIdDic[id] = obj;
        objActArr.Add(new objActive(obj, act));
        JsonNode_Object transParam = null;

        foreach (MyJson.JsonNode_Object one in json["coms"] as MyJson.JsonNode_Array)
        {

            string type = (string)(one["type"] as MyJson.JsonNode_ValueString);
            JsonNode_Object param = one["param"] as MyJson.JsonNode_Object;
            //去掉unity的命名空间
            if (type.Contains("UnityEngine."))
            {
                // Strips the namespace prefix, so "UnityEngine.BoxCollider" becomes "BoxCollider"
                // and matches AddComponent's names.
                type = type.Substring("UnityEngine.".Length);
            }
            // Every GameObject already has a Transform, so its params are kept and queued after
            // the loop rather than adding a new one.
            if (type.Equals("Transform"))
            {
                transParam = param;
            }
            else
            {
                Component com = AddComponent(obj, type);
                // Only Behaviour components get the saved enabled flag; colliders and renderers
                // keep their default state.
                Behaviour b = com as Behaviour;
                // A null here means AddComponent didn't know the type, and that entry is dropped.
                if (null != com)
                {
                    if (null != b)
                    {
                        b.enabled = (bool)(one["enabled"] as MyJson.JsonNode_ValueNumber);
                    }

                    comParArr.Add(new comParam(com, param));

                }
            }
        }
        if (transParam != null)
        {
            // This is queued after the object's other components but before any of its children's
            // components.
            comParArr.Add(new comParam(obj.transform, transParam));
        }
        if (json.ContainsKey("child"))
            foreach (MyJson.JsonNode_Object one in json["child"] as MyJson.JsonNode_Array)
                ResumeGameObject(one, obj, dep + 1);
        // The parent is attached after the object's own subtree is built. Transform params are
        // applied later in FillGameObject, after all parenting is done.
        if (parent != null)
            obj.transform.parent = parent.transform;
        return obj;
    }
    static void FillGameObject()
    {
        foreach (var one in comParArr)
        {
            Component com = one.com;

            // Components with no registered parser, such as UIEventTrigger in this set, keep their
            // default values.
            IComponentParser parser = ComponentParser.Instance
                .GetParser(com.GetType());
            if (parser != null)
                parser.Fill(com, one.json);

        }
    }
    static void EnableGameObject()
    {
        foreach (var one in objActArr)
        {
            // Objects were queued parent first, so each parent is activated before its children.
            one.obj.SetActive(one.act);
        }
    }
    /// <summary>
    /// Resolves a saved _id from the most recent FromJson, and returns null for an unknown ID.
    /// </summary>
    public static GameObject IDToObj(uint id)
    {
        if (objIdDic.ContainsKey(id))
        {
            return objIdDic[id];
        }
        return null;
    }
    /// <summary>
    /// Returns null when the ID is unknown; otherwise returns GetComponent's result, which may also
    /// be null.
    /// </summary>
    public static T IDToComponent<T>(uint id) where T : Component
    {
        var o = IDToObj(id);
        if (o == null)
        {
            return null;
        }
        return o.GetComponent<T>();
    }
    public static uint ComponentToID(Component com)
    {
        // Returns 0 for a null component.
        if (com == null)
        {
            return 0;
        }
        return ObjToID(com.gameObject);
    }
    public static uint ObjToID(GameObject obj)
    {
        if (obj == null)
        {
            return 0;
        }
        // A negative instance ID wraps in the unchecked cast, so for example -5 becomes
        // 4294967291.
        return (uint)obj.GetInstanceID();
    }

}
