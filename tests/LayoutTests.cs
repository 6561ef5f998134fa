/*
 * These tests cover the resource layer in three ways. The first writes a layout file whose root
 * holds a panel and one child node per component row. It loads the file with LoadUI and checks
 * every field that the parsers set. The second checks that configs and layouts are taken from the
 * data folder before registered resources, and that atlases and textures are cached. The third
 * runs a local HTTP server to check that texture downloads overlap at most five at a time, report
 * through two callbacks, are written to disk under the URL's MD5 and are then served from cache.
 * Each test writes into the directory returned by TestHost.Fresh, and the tests share the
 * singleton ResManage.Self.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MyJson;
using UnityEngine;
using Xunit;

public class LayoutTests
{
	/// <summary>
	/// Single quotes become double quotes, so JSON fixtures can be written inside C# strings
	/// without escaping. Any apostrophe meant as content is converted as well.
	/// </summary>
	static void Write(string dir, string file, string text) => Write(dir, file, Encoding.UTF8.GetBytes(text.Replace('\'', '"')));
	static void Write(string dir, string file, byte[] data)
	{
		string p = Path.Combine(dir, file);
		// The parent folder is created first because paths such as "layout/x.layout.txt" name
		// subfolders that may not exist yet.
		Directory.CreateDirectory(Path.GetDirectoryName(p));
		File.WriteAllBytes(p, data);
	}
	/// <summary>
	/// Builds one layout node. For example, Node("A", 2, 1, c) gives
	/// {"name":"A","_id":2,"active":1,"coms":[c],"child":[]}. The active flag and ids are numbers,
	/// not booleans or strings.
	/// </summary>
	static string Node(string name, int id, int act, string coms, string child = "") =>
		$"{{'name':'{name}','_id':{id},'active':{act},'coms':[{coms}],'child':[{child}]}}";
	/// <summary>
	/// Builds one component entry. The param text is raw key/value pairs placed inside braces, and
	/// the enabled flag is written as a number.
	/// </summary>
	static string Com(string type, string param, string en = "1") => $"{{'type':'{type}','enabled':{en},'param':{{{param}}}}}";

	// every parser's keys, one node per component; @Name = that node's id
	static readonly string[] rows = {
		"UnityEngine.Transform|'px':1,'py':2,'pz':3,'rx':0,'ry':0,'rz':90,'sx':2,'sy':3,'sz':4",
		"UnityEngine.BoxCollider|'cx':1,'cy':2,'cz':3,'sx':4,'sy':5,'sz':6",
		"BoxCollider2D|'cx':1,'cy':2,'sx':3,'sy':4|0",
		"MeshFilter|'mesh':'m/mesh'",
		"MeshRenderer|'material':'m/mat','sortingOrder':5",
		"MeshCollider|'mesh':'m/mesh'",
		"Light|'color':'FF000080','intensity':2,'range':7|0",
		"Rigidbody|'mass':3,'useGravity':0,'isKinematic':1",
		"UIAnchor|'side':2,'ox':5,'oy':6",
		"UIButton|'tweenTarget':@UIWidget,'hover':'00FF00','pressed':'0000FF'",
		"UIPopupList|'items':['a','b'],'value':'b'",
		"UISprite|'depth':3,'width':30,'height':40,'color':'FFFFFF80','atlas':'KEY','spriteName':'s'",
		"UIInput|'label':@UILabel,'characterLimit':3,'value':'abcdef'",
		"UILabel|'text':'hi','fontSize':22,'depth':4",
		"UIScrollView|'movement':1",
		"UITexture|'mainTexture':'KEY','width':64",
		"UIGrid|'arrangement':1,'cellWidth':10,'cellHeight':20,'maxPerLine':3",
		"UIWidget|'depth':7,'width':11,'height':12,'color':'336699'",
		"UIDragScrollView|'scrollView':@UIScrollView",
		"UIDragDropContainer|'reparentTarget':@UITable",
		"UIWrapContent|'itemSize':50,'cullContent':0",
		"UISlider|'foregroundWidget':@UIWidget,'value':0.25",
		"UIToggle|'group':2,'startsActive':1,'activeSprite':@UISprite",
		"UIPlaySound|'audioClip':'m/clip','trigger':1,'volume':0.5",
		"UIScrollBar|'foregroundWidget':@UISprite,'value':0.5,'barSize':0.2",
		"UITable|'columns':2,'padx':3,'pady':4",
		"UIButtonScale|'tweenTarget':@UIWidget,'hox':1,'hoy':2,'hoz':3,'prex':4,'prey':5,'prez':6,'Duration':0.7",
		"UICenterOnChild|'springStrength':9,'nextPageThreshold':0.3|1|0",
	};

	[Fact]
	public void LayoutBuildsUIWithEveryParser()
	{
		// The GUID makes the atlas, layout and texture names unique. ResManage.Self is a shared
		// cache, so a fixed name could return entries left by another test.
		string dir = TestHost.Fresh(), key = "t" + Guid.NewGuid().ToString("N");
		var cam = new GameObject("Camera");
		// The test later expects the loaded root to be parented to this Camera under "UIHall".
		cam.transform.parent = new GameObject("UIHall").transform;
		var res = new GameObject("Res").AddComponent<VelnetraRes>();
		var mesh = new Mesh(); var mat = new Material(Shader.Find("x")); var clip = AudioClip.Create("c", 10, 1, 10, false); var tex = new Texture2D(4, 4);
		// The rows reference these paths, so the parsers must resolve them to these exact objects,
		// which is checked with Assert.Same.
		Resources.Register("m/mesh", mesh); Resources.Register("m/mat", mat); Resources.Register("m/clip", clip);
		ResManage.Self.AddTexture(key, tex);
		// The atlas holds a single sprite "s" with h = 4. The UISprite check expects that height
		// back from GetAtlasSprite.
		Write(dir, $"nguiatlas/{key}.atlas.txt", "{'sprites':[{'name':'s','x':1,'y':2,'w':3,'h':4}]}");
		// Dropping "UnityEngine." makes each node name equal the component's short type name. G<T>
		// relies on this to find a node by typeof(T).Name.
		string[] names = rows.Select(r => r.Split('|')[0].Replace("UnityEngine.", "")).ToArray();
		// Row i gets id i + 2 because the root uses 1. A third field is the enabled flag, and any
		// fourth field writes the node as inactive. For example, "UICenterOnChild|…|1|0" has four
		// parts, so it is inactive with enabled 1. "Light|…|0" is active with enabled 0.
		string kids = string.Join(",", rows.Select((r, i) => { var p = r.Split('|');
			return Node(names[i], i + 2, p.Length > 3 ? 0 : 1, Com(p[0], p[1], p.Length > 2 ? p[2] : "1")); }));
		// Each @Name becomes that row's id. For example, @UIWidget is row 17, so it becomes 19.
		// KEY is replaced first so atlas and texture names match the registered key.
		kids = Regex.Replace(kids.Replace("KEY", key), "@(\\w+)", m => (Array.IndexOf(names, m.Groups[1].Value) + 2).ToString());
		// "UIFoo" has no row of its own. The load must still complete with it present next to
		// UIPanel.
		Write(dir, $"layout/{key}.layout.txt", Node("Root", 1, 1, Com("UIPanel", "'depth':9,'sortingOrder':8") + "," + Com("UIFoo", "'x':1"), kids));

		GameObject root = res.LoadUI("hall", key);
		// G<T> finds the child named after T (or n). If no child has that name, Find returns null
		// and the call throws.
		T G<T>(string n = null) => root.transform.Find(n ?? typeof(T).Name).GetComponent<T>();
		Assert.Same(cam.transform, root.transform.parent);
		// The children must keep the order of the rows.
		Assert.Equal(names, Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).name));
		Assert.Equal(10, G<Transform>("UIGrid").gameObject.layer);
		Assert.Equal((9, 8), (root.GetComponent<UIPanel>().depth, root.GetComponent<UIPanel>().sortingOrder));
		var t = G<Transform>();
		Assert.Equal((new Vector3(1, 2, 3), new Vector3(2, 3, 4)), (t.localPosition, t.localScale));
		// The Z angle is compared within a tolerance because it is read back from a rotation.
		Assert.Equal(90f, t.localEulerAngles.z, 3);
		Assert.Equal((new Vector3(1, 2, 3), new Vector3(4, 5, 6), true), (G<BoxCollider>().center, G<BoxCollider>().size, G<BoxCollider>().enabled));
		Assert.Equal((new Vector2(1, 2), new Vector2(3, 4), false), (G<BoxCollider2D>().offset, G<BoxCollider2D>().size, G<BoxCollider2D>().enabled));
		Assert.Same(mesh, G<MeshFilter>().sharedMesh);
		Assert.Same(mesh, G<MeshCollider>().sharedMesh);
		Assert.Equal((mat, 5), (G<MeshRenderer>().sharedMaterial, G<MeshRenderer>().sortingOrder));
		// The hex text "FF000080" is read as RGBA, so the alpha byte 0x80 becomes 128/255.
		Assert.Equal((new Color(1, 0, 0, 128 / 255f), 2f, 7f, false), (G<Light>().color, G<Light>().intensity, G<Light>().range, G<Light>().enabled));
		Assert.Equal((3f, false, true), (G<Rigidbody>().mass, G<Rigidbody>().useGravity, G<Rigidbody>().isKinematic));
		Assert.Equal((UIAnchor.Side.TopLeft, new Vector2(5, 6)), (G<UIAnchor>().side, G<UIAnchor>().pixelOffset));
		var w = G<UIWidget>();
		// The number after 'tweenTarget' resolves to the UIWidget node's GameObject, while
		// UIButtonScale below gets a Transform.
		Assert.Equal((w.gameObject, new Color(0, 1, 0), new Color(0, 0, 1), true), (G<UIButton>().tweenTarget, G<UIButton>().hover, G<UIButton>().pressed, G<UIButton>().enabled));
		Assert.Equal(new[] { "a", "b" }, G<UIPopupList>().items);
		Assert.Equal("b", G<UIPopupList>().value);
		var s = G<UISprite>();
		Assert.Equal((3, 30, 40, new Color(1, 1, 1, 128 / 255f), 4), (s.depth, s.width, s.height, s.color, s.GetAtlasSprite().height));
		Assert.Same(ResManage.Self.GetAtlas(key), s.atlas);
		// The value "abcdef" is expected to be cut to characterLimit 3, giving "abc".
		Assert.Equal((G<UILabel>(), 3, "abc"), (G<UIInput>().label, G<UIInput>().characterLimit, G<UIInput>().value));
		Assert.Equal(("hi", 22, 4), (G<UILabel>().text, G<UILabel>().fontSize, G<UILabel>().depth));
		Assert.Equal(UIScrollView.Movement.Vertical, G<UIScrollView>().movement);
		Assert.Equal((tex, 64), (G<UITexture>().mainTexture, G<UITexture>().width));
		Assert.Equal((UIGrid.Arrangement.Vertical, 10f, 20f, 3), (G<UIGrid>().arrangement, G<UIGrid>().cellWidth, G<UIGrid>().cellHeight, G<UIGrid>().maxPerLine));
		// With six hex digits the alpha defaults to 1. 0x33, 0x66 and 0x99 over 255 give 0.2, 0.4
		// and 0.6.
		Assert.Equal((7, 11, 12, new Color(0.2f, 0.4f, 0.6f)), (w.depth, w.width, w.height, w.color));
		Assert.Same(G<UIScrollView>(), G<UIDragScrollView>().scrollView);
		Assert.Same(G<Transform>("UITable"), G<UIDragDropContainer>().reparentTarget);
		Assert.Equal((50, false), (G<UIWrapContent>().itemSize, G<UIWrapContent>().cullContent));
		Assert.Equal((w, 0.25f), (G<UISlider>().foregroundWidget, G<UISlider>().value));
		Assert.Equal((2, true, s), (G<UIToggle>().group, G<UIToggle>().startsActive, G<UIToggle>().activeSprite));
		Assert.Equal((clip, UIPlaySound.Trigger.OnPress, 0.5f), (G<UIPlaySound>().audioClip, G<UIPlaySound>().trigger, G<UIPlaySound>().volume));
		Assert.Equal((s, 0.5f, 0.2f), (G<UIScrollBar>().foregroundWidget, G<UIScrollBar>().value, G<UIScrollBar>().barSize));
		// padx and pady are combined into one padding vector.
		Assert.Equal((2, new Vector2(3, 4)), (G<UITable>().columns, G<UITable>().padding));
		var bs = G<UIButtonScale>();
		// The six hox…prez keys fill the hover and pressed vectors. The key 'Duration' is
		// capitalised yet lands in duration.
		Assert.Equal((w.transform, new Vector3(1, 2, 3), new Vector3(4, 5, 6), 0.7f), (bs.tweenTarget, bs.hover, bs.pressed, bs.duration));
		Assert.Equal((9f, 0.3f), (G<UICenterOnChild>().springStrength, G<UICenterOnChild>().nextPageThreshold));
		// Only the four-field row is inactive. UIToggle, with two fields, stays active.
		Assert.False(G<Transform>("UICenterOnChild").gameObject.activeSelf);
		Assert.True(G<Transform>("UIToggle").gameObject.activeSelf);
	}

	[Fact]
	public void AssetsComeFromDataFolderThenResourcesAndCache()
	{
		// Every path is registered in Resources with "from":"res", but only the plain k paths are
		// also written to the data folder.
		string dir = TestHost.Fresh(), k = "a" + Guid.NewGuid().ToString("N");
		foreach (var f in new[] { $"config/{k}.json", $"config/{k}r.json", $"layout/{k}.layout.txt", $"layout/{k}r.layout.txt" })
			Resources.Register(f, new TextAsset("{\"from\":\"res\"}"));
		Write(dir, $"config/{k}.json", "{'from':'data'}");
		Write(dir, $"layout/{k}.layout.txt", "{'from':'data'}");
		string From(JsonNode_Object o) => (string)(o["from"] as JsonNode_ValueString);
		// The data folder wins where a file exists there, and registered resources are the
		// fallback.
		Assert.Equal(new[] { "data", "res", "data", "res" }, new[] { From(ResManage.Self.GetConfig(k)), From(ResManage.Self.GetConfig(k + "r")),
			From(ResManage.Self.GetLayout(k)), From(ResManage.Self.GetLayout(k + "r")) });
		Write(dir, $"nguiatlas/{k}.atlas.txt", "{'sprites':[{'name':'s1','x':0,'y':0,'w':8,'h':4},{'name':'s2','x':8,'y':0,'w':2,'h':2}]}");
		// The ".r" PNG (height 8) becomes _MainTex and the ".a" PNG (height 4) becomes _alpha. The
		// main texture is then cached under k + ".r.png", without the ".0" suffix.
		Write(dir, $"nguitex/{k}.r.png.0", new Texture2D(16, 8).EncodeToPNG());
		Write(dir, $"nguitex/{k}.a.png.0", new Texture2D(16, 4).EncodeToPNG());
		UIAtlas atlas = ResManage.Self.GetAtlas(k);
		Assert.Equal(new[] { "s1", "s2" }, atlas.spriteList.Select(x => x.name));
		Assert.Equal((8, 2), (atlas.GetSprite("s1").width, atlas.GetSprite("s2").height));
		Assert.Equal((8, 4), (atlas.spriteMaterial.GetTexture("_MainTex").height, atlas.spriteMaterial.GetTexture("_alpha").height));
		Assert.Same(ResManage.Self.GetTexture(k + ".r.png"), atlas.spriteMaterial.GetTexture("_MainTex"));
		// A second GetAtlas call returns the cached instance, not a rebuilt one.
		Assert.Same(atlas, ResManage.Self.GetAtlas(k));
		var tex = new Texture2D(2, 2);
		// AddTexture keeps an existing entry. The atlas's texture stays under k + ".r.png", and
		// only the new key k + "x" stores tex.
		ResManage.Self.AddTexture(k + ".r.png", tex);
		ResManage.Self.AddTexture(k + "x", tex);
		Assert.NotSame(tex, ResManage.Self.GetTexture(k + ".r.png"));
		Assert.Same(tex, ResManage.Self.GetTexture(k + "x"));
		// The id 77 is taken from the "matchConfig_77" name. An id with nothing saved still
		// returns an object, whose ver is null.
		ResManage.Self.SaveMatchConfig("matchConfig_77", (JsonNode_Object)MyJson.MyJson.Parse("{\"ver\":\"3\"}"));
		Assert.Equal("3", ResManage.Self.GetMatchConfig(77).ver);
		Assert.Null(ResManage.Self.GetMatchConfig(78).ver);
	}

	[Fact]
	public void HttpTextureDownloadsFiveAtOnceAndCaches()
	{
		string dir = TestHost.Fresh();
		new GameObject("http").AddComponent<HttpHelper>();
		// cur counts requests the server is handling, max records the peak, and acts counts
		// first-callback calls.
		int port = TestHost.FreePort(), cur = 0, max = 0, acts = 0;
		var l = new HttpListener();
		l.Prefixes.Add($"http://127.0.0.1:{port}/");
		l.Start();
		byte[] png = new Texture2D(5, 6).EncodeToPNG();
		// The accept loop ends when Stop makes GetContextAsync throw.
		Task.Run(async () => { while (true) { HttpListenerContext c; try { c = await l.GetContextAsync(); } catch { return; }
			_ = Task.Run(async () => {
				lock (l) max = Math.Max(max, ++cur);
				// Each request is held for 300 ms so that concurrent downloads overlap and max
				// shows the client's cap.
				await Task.Delay(300);
				lock (l) cur--;
				string p = c.Request.Url.AbsolutePath;
				// "/missing" returns 404 and "/small" returns 19 zero bytes that are not an image.
				// Every other path gets a 5×6 PNG.
				c.Response.StatusCode = p == "/missing" ? 404 : 200;
				try { c.Response.OutputStream.Write(p == "/small" ? new byte[19] : png); c.Response.Close(); } catch { }
			}); } });
		try
		{
			string url = $"http://127.0.0.1:{port}/";
			var got = new Dictionary<string, (Texture2D tex, string tag)>();
			void Get(string u) => ResManage.Self.GetHttpTexture(u, () => acts++, (t, tag) => got[u] = (t, tag));
			// Six good URLs, the 404 URL, the non-image URL and an empty URL make nine requests in
			// total.
			var urls = Enumerable.Range(0, 6).Select(i => url + "ok" + i).Concat(new[] { url + "missing", url + "small", "" }).ToList();
			urls.ForEach(Get);
			Assert.True(Engine.RunUntil(() => got.Count == urls.Count, 10));
			// Six good URLs plus two failing ones were requested together, yet at most five were
			// open at once. The first callback ran for the eight non-empty URLs and not for the
			// empty one.
			Assert.Equal((5, 8), (max, acts));
			// The tag is the lowercase hex MD5 of the URL, and the file is saved as
			// download/<md5>.0.
			string md5 = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(url + "ok0")));
			Assert.Equal((6, md5), (got[url + "ok0"].tex.height, got[url + "ok0"].tag));
			Assert.True(File.Exists(Path.Combine(dir, "download", md5 + ".0")));
			// Every failure reports a null texture with an empty tag.
			Assert.All(new[] { "missing", "small", "" }, u => Assert.Equal(((Texture2D)null, ""), got[u == "" ? "" : url + u]));
			l.Stop();
			got.Clear();
			// With the server stopped, ok0 must come from cache. The result arrives within the
			// call without pumping frames, and acts stays at 8.
			Get(url + "ok0");
			Assert.Equal((6, 8), (got[url + "ok0"].tex.height, acts));
		}
		finally { l.Close(); }
	}
}
