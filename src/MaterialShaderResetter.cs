/*
 * Reassigns the shader of every material under a GameObject by looking the shader up again by name
 * with Shader.Find.
 */
using UnityEngine;

public class MaterialShaderResetter
{
    //--------------------------------------------------
    // UI 追加時の色が怪しくなるため、再設定
    //-------------------------------------------------- 

    // ================================================================================================================
    // パブリック関数
    // ================================================================================================================

    /// <summary>
    /// 再設定
    /// </summary>
    public static void reset(GameObject iObject)
    {
        // GetComponentsInChildren without arguments skips inactive children.
        Renderer[] renderers = iObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            // Reading r.materials gives each renderer its own material copies, so shared material
            // assets are left unchanged; Shader.Find returns null for a shader not available at
            // runtime.
            foreach (Material m in r.materials)
            {
                m.shader = Shader.Find(m.shader.name);
            }
        }
    }

}
