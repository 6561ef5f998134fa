/*
 * Keeps every Renderer under this object sorted just above an NGUI panel. Start collects the
 * renderers recursively once, and each panel geometry update sets their sortingOrder to the
 * panel's value plus one.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderQueueManage : MonoBehaviour {

	[HideInInspector]
	public UIPanel panel;
	
	List<Renderer> listRender = new List<Renderer>();

	void Start()
	{
		init ();
	}

	void init()
	{
		setCollectRender (this.transform);
		// panel must be assigned before Start runs, because init subscribes to it directly.
		panel.onGeometryUpdated += _Show;
	}

	void setCollectRender(Transform trans)
	{
		Renderer render = trans.GetComponent<Renderer> ();
		if (render != null) {
			listRender.Add(render);
		}
		int len = trans.childCount;
		for(int i=0 ; i < len ; i ++)
		{
			Transform child = trans.GetChild(i);
			setCollectRender(child);
		}
	}

	void _Show()
	{
		if (panel == null) {
			return;
		}
		int baseIndex  = panel.sortingOrder;
		foreach (Renderer rend  in listRender) {
			rend.sortingOrder = baseIndex + 1;
		}
	}
	void OnDestroy()
	{
		if (panel != null) panel.onGeometryUpdated -= _Show;
		panel = null;
		if(listRender != null)
		{
			listRender.Clear();
			listRender = null; 
		}
	}
}
