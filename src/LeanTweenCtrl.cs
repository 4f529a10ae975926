using UnityEngine;
 
public class LeanTweenCtrl : MonoBehaviour
{
 	public static void MoveLocalX (GameObject iGameObject, float[] iXposition, float[] iTimes)
    {
        // A length mismatch is only logged; moving on with fewer times than positions will throw
        // when indexing.
        if( iXposition.Length != iTimes.Length)
        {
            Debug.LogError("TweenLengthError!");
        }
        CreateNextMoveLocalX(iGameObject, iXposition, iTimes);
    }

    private static void CreateNextMoveLocalX(GameObject iGameObject, float[] iXposition, float[] iTimes)
    {
        // Despite the names, this tweens the local Y position.
        LeanTween.moveLocalY( iGameObject, iXposition[0], iTimes[0] )
        .setOnComplete( ()=>{
            // Each step rebuilds both arrays without their first element and chains the next tween
            // on completion.
            float[] newPosition = RemoveIndices(iXposition, 0);
            float[] newtimes = RemoveIndices(iTimes, 0);
            if(newPosition.Length > 0)
            {
                CreateNextMoveLocalX(iGameObject, newPosition, newtimes);
            }
        });
    }

    private static float[] RemoveIndices(float[] iIndicesArray, int iRemoveAt)
    {
        // Requires a non-empty array and an index inside it, or the loop overruns the new array.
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
