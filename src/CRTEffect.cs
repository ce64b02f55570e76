using UnityEngine;

[ExecuteInEditMode]
public class CRTEffect : MonoBehaviour {

    public Shader CRTShader;

    private Material mat;

    // Assign the shader to the material
    private void Awake() {
        mat = new Material(CRTShader);
    }

    // Remove the temporary material
    private void OnDestroy() {
        Destroy(mat);
    }
        
    // Effect method
    void OnRenderImage (RenderTexture src, RenderTexture dest) {
        // Also runs in edit mode; pass 0 of the CRT material draws the filtered frame.
        Graphics.Blit(src, dest, mat, 0);
    }

}
