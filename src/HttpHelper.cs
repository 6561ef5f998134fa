/*
 * Runs a throttled HTTP download queue driven by Unity's per-frame Update. GetHttpRes only
 * enqueues a request. Each frame, Update starts at most one queued request while fewer than five
 * are active, then polls the active requests, calls each finished request's callback with its WWW
 * and tag, and drops it. Awake publishes the instance through Self, so this component must be
 * awake in the scene before anyone queues a request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpHelper : MonoBehaviour {

    private static HttpHelper self = null;
    public static HttpHelper Self {
        get { return self; }
    }

    /// <summary>
    /// 最大同时下载数
    /// </summary>
    private int cnMaxTask = 5;

    /// <summary>
    /// 待下载队列
    /// </summary>
    private Queue<downTask> waitTask = new Queue<downTask>();

    /// <summary>
    /// 当前任务
    /// </summary>
    private List<HttpDownRun> currTask = new List<HttpDownRun>();

    public void GetHttpRes(string url, string tag, onHttpDownload onload) {
        waitTask.Enqueue(new downTask(url, tag, onload));
    }

    void Awake() {
        self = this;
    }

    void Update() {

        //开启下载任务
        if (currTask.Count < cnMaxTask && waitTask.Count > 0) {
            // New runs go to the front. The backward loop below can then remove finished entries
            // by index without skipping the element that shifts into the freed slot.
            currTask.Insert(0, new HttpDownRun(waitTask.Dequeue()));
        }

        int newCount = currTask.Count;
        for (int i = newCount - 1; i > -1; i--) {
            if (currTask[i].www.isDone) {
                try {
                    // Callback exceptions are only logged, so one failing handler does not stop
                    // the remaining finished requests from being processed and removed this frame.
                    currTask[i].task.onload(currTask[i].www, currTask[i].task.tag);
                } catch (System.Exception ex) {
                    Debug.LogError(ex.Message);
                }
                currTask.RemoveAt(i);
            }
        }
    }
}

public class HttpDownRun {

    public WWW www;
    public downTask task;

    public HttpDownRun(downTask task) {
        this.task = task;
        www = new WWW(task.url);
    }
}

public class downTask {
    public string url;
    public string tag;
    public onHttpDownload onload;

    public downTask(string url, string tag, onHttpDownload onload) {
        this.url = url;
        this.tag = tag;
        this.onload = onload;
    }
}
