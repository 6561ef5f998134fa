using UnityEngine;

public enum HTTP_ERROR
{
	NONE, //执行成功
	HTTP_NETERROR, //网络异常
	HTTP_SERVERERROR,
	HTTP_REQUSTERROR,//申请下载错误
	HTTP_RECIVERERROR, //接收资源错误
	UNKNOWERROR = 100	//未知异常
}
