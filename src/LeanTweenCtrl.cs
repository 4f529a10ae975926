/*
 * Plays a sequence of LeanTween local-Y moves one after another, each step started from the
 * previous step's completion callback.
 */
using UnityEngine;
 
public class LeanTweenCtrl : MonoBehaviour
{
 	public static void MoveLocalY (GameObject iGameObject, float[] iYposition, float[] iTimes)
    {
        // A length mismatch is only logged and the sequence still starts; both arrays must be
        // non-empty, since the first step reads index 0.
        if( iYposition.Length != iTimes.Length)
        {
            Debug.LogError("TweenLengthError!");
        }
        CreateNextMoveLocalY(iGameObject, iYposition, iTimes);
    }

    private static void CreateNextMoveLocalY(GameObject iGameObject, float[] iYposition, float[] iTimes)
    {
        LeanTween.moveLocalY( iGameObject, iYposition[0], iTimes[0] )
        .setOnComplete( ()=>{
            // Each completion starts the next move with the first target and duration removed,
            // stopping once no targets remain.
            float[] newPosition = RemoveIndices(iYposition, 0);
            float[] newtimes = RemoveIndices(iTimes, 0);
            if(newPosition.Length > 0)
            {
                CreateNextMoveLocalY(iGameObject, newPosition, newtimes);
            }
        });
    }

    private static float[] RemoveIndices(float[] iIndicesArray, int iRemoveAt)
    {
        float[] newIndicesArray = new float[iIndicesArray.Length - 1];
        
        int j=0;
        for (int i=0; i < iIndicesArray.Length;i++)
        {
            if( i != iRemoveAt)
            {
                newIndicesArray[j] = iIndicesArray[i];
                j++;
            }
        }
        return newIndicesArray;
    }
}
