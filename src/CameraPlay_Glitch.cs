using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class CameraPlay_Glitch : MonoBehaviour
{
	#region Variables
	public Shader SCShader;
	
	private float TimeX = 1.0f;
	[HideInInspector]
	[Range(0.0f, 1.0f)]
	public float _Fade = 1f;
	[HideInInspector]
	public float Duration = 1f;
	[HideInInspector]
	private float Timer = 1f;
	private Vector4 ScreenResolution;
	
	private Material SCMaterial;
	#endregion
	
	#region Properties
	
	Material material
	{
		get
		{
			if(SCMaterial == null)
			{
				SCMaterial = new Material(SCShader);
				SCMaterial.hideFlags = HideFlags.HideAndDontSave;	
			}
			return SCMaterial;
		}
	}
	#endregion
	// Use this for initialization
	void Start ()
	{
		SCShader = Shader.Find("CameraPlay/Glitch");
		if(!SystemInfo.supportsImageEffects)
		{
			enabled= false;
			return;
		}	
	}
	
	void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{
		if(SCShader != null)
		{
			TimeX+=Time.deltaTime;
			if(TimeX>100)TimeX= 0;
            Timer += Time.deltaTime / Duration;
            if (Timer > 1)
            {
                Destroy(this);
            }
			
			_Fade = Timer;
			AnimationCurve curve = new AnimationCurve();
			curve.AddKey(0.00f, 0.0f);
			curve.AddKey(0.25f, 0.0875f);
            curve.AddKey(0.5f, 0.5f);
            curve.AddKey(0.75f, 0.0875f);
			
			curve.AddKey(1.00f, 0.0f);
			float f_Effect = curve.Evaluate(_Fade) * 5;
			material.SetFloat("_TimeX", TimeX);
			material.SetFloat("_Fade", f_Effect);
            //Here we send informations about screen resolution
            material.SetVector("_ScreenResolution", new Vector2(Screen.width, Screen.height));
			
			Graphics.Blit(sourceTexture, destTexture, material);
	    } 
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}
	// Update is called once per frame
	void Update ()
	{
		
	}

    private void OnEnable()
    {
        _Fade = 0;
        Timer = 0;
    }
	void OnDisable ( )
	{
		if(SCMaterial)
		{
			DestroyImmediate(SCMaterial);
		}
	}
}
