/*
 * Copies a RenderTexture onto a persistent full-screen quad that is drawn by hand on the main
 * camera. CreateSnapShot builds the object, and Setup textures a mesh with the copy. The
 * MeshRenderer is disabled so Unity does not draw it on its own; OnRenderObject renders it only
 * for Camera.main. DoDestroy removes it.
 */
using UnityEngine;

public class LoadingSnapShot : MonoBehaviour 
{
	Texture tex; 
	
	public static LoadingSnapShot shared = null;	 
	
	public static void CreateSnapShot(RenderTexture rt)
	{	
		GameObject go = new GameObject("LoadingSnapShot");
		
		go.AddComponent<LoadingSnapShot>().Setup(rt);
	}	
	
	void Awake() {
		shared = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public void DoDestroy()
	{
		DestroyImmediate(gameObject);
	}
	
	void Setup(RenderTexture rt)
	{
		tex = Instantiate(rt) as Texture;

		MeshRenderer r = gameObject.AddComponent<MeshRenderer>();
		r.material = new Material(BF2Global.shared.shader_ElmeMex_Sprite2DNone);
		r.material.mainTexture = tex;
		
		Matrix4x4 m = Matrix4x4.identity;
		r.material.SetMatrix("_DrawMatrix", m);
		r.material.color = Color.white;
		
		MeshFilter f = gameObject.AddComponent<MeshFilter>();
		
		Vector3[] vertices = new Vector3[4];
		Vector2[] uv0 = new Vector2[4];
		int[] indexs = new int[6];		
		
		Mesh m0 = new Mesh();
	
		// The quad spans 961 by 641 units, from x -0.5 to 960.5 and y -640.5 to 0.5, and its UVs
		// map the corners to the full texture.
		vertices[0] = new Vector3(960.5f, -640.5f, 0);
		vertices[1] = new Vector3(-0.5f, -640.5f, 0);
		vertices[2] = new Vector3(960.5f, 0.5f, 0);
		vertices[3] = new Vector3(-0.5f, 0.5f, 0);
		
		uv0[0] = new Vector2(1,0);
		uv0[1] = new Vector2(0,0);
		uv0[2] = new Vector2(1,1);
		uv0[3] = new Vector2(0,1);
		
		// Two triangles, (0,1,2) and (2,1,3), cover the quad.
		indexs[0] = 0;
		indexs[1] = 1;
		indexs[2] = 2;
		indexs[3] = 2;
		indexs[4] = 1;
		indexs[5] = 3;
		
		m0.vertices = vertices;
		m0.uv = uv0;
		m0.uv1 = null;
		m0.uv2 = null;
		m0.triangles = indexs;
		
		m0.RecalculateBounds();
		m0.Optimize();
		

		
		f.mesh = m0;
		
		r.enabled = false; 
		
		Debug.LogError("abc");
	}
	
	void OnRenderObject() {
		if(Camera.current != Camera.main) return;
		if(renderer == null) return;
		
		renderer.materials[0].SetPass(0);
		renderer.Render(0);
	}	
	
	
	void OnDestory()
	{
		shared = null;
	}

}
