/*
 * Draws a debug box on screen, while showFps is set, with the frame rate and the vertex and
 * triangle totals of the scene's meshes. OnGUI counts repaint events. Once at least a second of
 * real time has passed, calcurateTris turns that count into a rate and rescans every MeshFilter
 * and SkinnedMeshRenderer. The results stay in fields between rescans, so the box is refreshed
 * about once per second.
 */
using UnityEngine;

public class GUIDebugFpsViewer : MonoBehaviour
{
    public bool showFps;

    float prevTime;
    int frameCount;
    float frameRate;

    int vertsCount;
    int trisCount;
    
	/// <summary>
	/// Adds to the frame count until a second or more has passed since prevTime, then refreshes all
	/// three figures and restarts the window.
	/// </summary>
	private void calcurateTris () 
    {
        if ( Time.realtimeSinceStartup - prevTime < 1.0f )
        {
            frameCount++;
        }
        else
        {
            // For example, 58 counted frames over 1.02 s gives 56.86 fps.
            frameRate = ( frameCount / ( Time.realtimeSinceStartup - prevTime ) );

            vertsCount = 0;
            trisCount = 0;

            // Meshes are summed afresh on each refresh, and components with no shared mesh are
            // skipped.
            var meshFilters = FindObjectsOfType<MeshFilter>();
            foreach ( var meshFilter in meshFilters )
            {
                if ( meshFilter.sharedMesh == null )
                {
                    continue;
                }

                vertsCount += meshFilter.sharedMesh.vertices.Length;
                // The triangles array holds three indices per triangle, so dividing its length by
                // three gives the triangle count.
                trisCount += meshFilter.sharedMesh.triangles.Length / 3;
            }

            var skinnedMeshes = FindObjectsOfType<SkinnedMeshRenderer>();
            foreach ( var skinnedMesh in skinnedMeshes )
            {
                if ( skinnedMesh.sharedMesh == null )
                {
                    continue;
                }

                vertsCount += skinnedMesh.sharedMesh.vertices.Length;
                trisCount += skinnedMesh.sharedMesh.triangles.Length / 3;
            }

            frameCount = 0;
            prevTime = Time.realtimeSinceStartup;
        }
    }

    void OnGUI ()
    {
        if ( !showFps )
        {
            return;
        }

        // OnGUI can run more than once per frame, so only the repaint event is counted as a
        // frame.
        if ( Event.current.type == EventType.Repaint )
        {
            calcurateTris();
        }

        int scrWidth = Screen.width; 
        int scrHeight = Screen.height;
        var style = new GUIStyle( GUI.skin.label );
        // Font size scales with screen height, giving 12 at 500 px tall; at 1080 px, 1080 / 500 *
        // 12 = 25.92 is cut to 25.
        style.fontSize = ( int ) ( scrHeight / 500.0f * 12 * 1);
        

        // The box and labels are placed as fractions of the screen size, and each label line sits
        // lineOffset (2.25% of the height) below the previous one.
        GUI.Box ( new Rect ( scrWidth * 0.010f, scrHeight * 0.2f, scrWidth * 0.30f, scrHeight * 0.1f ), Texture2D.blackTexture );
        float lineOffset = 0.0225f;
        GUI.Label ( new Rect ( scrWidth * 0.015f, scrHeight * 0.205f, scrWidth * 0.37f, scrHeight * 0.07f ), frameRate.ToString ( "0.00" ) + " fps", style );
        GUI.Label ( new Rect ( scrWidth * 0.015f, scrHeight * ( 0.205f + lineOffset * 1), scrWidth * 0.37f, scrHeight * 0.07f ), vertsCount + " Verts", style );
        GUI.Label ( new Rect ( scrWidth * 0.015f, scrHeight * ( 0.205f + lineOffset * 2), scrWidth * 0.37f, scrHeight * 0.07f ), trisCount + " Tris", style );
    }
}
