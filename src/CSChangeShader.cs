using UnityEngine;

/// <summary>
/// Replaces the renderer material's shader at start; a non-empty sShaderName looked up with
/// Shader.Find takes priority over shaderToChange.
/// </summary>
public class CSChangeShader : MonoBehaviour {
    public Shader shaderToChange;
    public string sShaderName;
	// Use this for initialization
	void Start () {
        if (!string.IsNullOrEmpty(sShaderName))
        {
            GetComponent<Renderer>().material.shader = Shader.Find(sShaderName);
        }
        else if (shaderToChange != null)
        {
            GetComponent<Renderer>().material.shader = shaderToChange;
        }
	}
}
