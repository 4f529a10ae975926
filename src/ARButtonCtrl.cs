/*
 * Holds a recipe name for one button and, on tap, copies that name into RecipeData.Instance before
 * calling the registered callback, so setRecpeName must run before any tap.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class ARButtonCtrl : MonoBehaviour
{

    /// <summary>
    /// アセットモデル
    /// </summary>
    /// <value>The AV recipe entity.</value>
    public MAvatarRecipeListVEntity _entityAC { private set; get; }

    private string recipeName;

    /// <summary>
    /// entity
    /// </summary>
    public void setRecpeName(string iRecipeName)
    {
        recipeName = iRecipeName;
    }

    /// <summary>
    /// レシピの情報格納
    /// </summary>
    private void setRecipeData()
    {
        RecipeData.Instance.recipeName = recipeName;
    }
    public delegate void OnTapped(ARButtonCtrl iButton);

    public void setOnTappedEvent(OnTapped iAction)
    {
        // Uses the Button on this same GameObject; clearing its listeners first means a second
        // call replaces the handler instead of adding another.
        Button button = GetComponent<Button>();

        button.onClick.RemoveAllListeners();

        // 押下イベント登録
        button.onClick.AddListener(() => {

            if (iAction != null)
            {
                setRecipeData();

                iAction(this);
            }

        });

    }

}
