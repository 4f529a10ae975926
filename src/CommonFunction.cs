/*
 * Instantiates a Resources prefab under the Root/SceneRoot object, and uses that to show a
 * one-button message popup whose button closes it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CommonFunction
{   
	public static GameObject instantiateParentSceneRoot(string iResourcePath)
    {
 		GameObject sceneRootObject = GameObject.Find("Root/SceneRoot");
        if (sceneRootObject == null)
        {
            // With no scene root, nothing is loaded or created and callers get null.
            return null;
        }
 		Transform sceneRoot = sceneRootObject.transform;

		GameObject gameObject = Object.Instantiate(Resources.Load(iResourcePath) as GameObject) as GameObject;
		// Passing false keeps the prefab's local position, rotation and scale relative to the new
		// parent.
		gameObject.transform.SetParent(sceneRoot, false);
		return gameObject;
	}

	public static CommonPopupCtrl showSimpleMessage(string iTitle, string iMessage) {
		GameObject popupObject = CommonFunction.instantiateParentSceneRoot("Popups/CommonPopup");
		CommonPopupCtrl popupController = popupObject.GetComponent<CommonPopupCtrl>();
		popupController.setTitle(iTitle);
		popupController.setMessage(iMessage);
		popupController.setMessageType(PopupBase.MessageType.Simple);
		popupController.setButtonType(CommonPopupCtrl.ButtonType.Single);
		popupController.setOKButtonText("はい");
		popupController.setOnOKEvent(() => {
			popupController.close();
		});
		popupController.open();
		return popupController;
	}
}
