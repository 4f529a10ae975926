/*
 * Fills a result card for a cooking outcome. setExecCookingList shows either a ticket image or an
 * avatar image, starts the matching sprite load, and sets the name, description and skill text.
 * setImage keeps exactly one of the two images visible. setNewFlg and setGameObject toggle the new
 * marker and the whole card.
 */
using System.Collections;
using System.IO;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class RecipeDetailCtrl : MonoBehaviour {

	[SerializeField] private Text m_REName = null;
	[SerializeField] private Text m_RECharaComment = null;
	[SerializeField] private Text m_RESkillComment = null;
	[SerializeField] private Image m_REAvatarImg = null;
	[SerializeField] private Image m_RETicketImg = null;
	[SerializeField] private GameObject m_RENew = default(GameObject);
    [SerializeField] private bool m_avatarflg = false;

	private IEnumerator setAvatarSprite(string spriteName)
	{
		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, spriteName));
		yield return request;
		var asset = request.GetAsset<Sprite>();
		yield return asset;
		m_REAvatarImg.sprite = asset;
	}

	private IEnumerator setTicketSprite(string spriteName)
	{
        // Tickets use the large variant, so code X loads X_L from the ticket root.
        string iTicket = spriteName + "_L";
        
		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.ticket._ticketImagesRoot, iTicket));
		yield return request;
		var asset = request.GetAsset<Sprite>();
		yield return asset;
		m_RETicketImg.sprite = asset;
	}

	private void setImage(Image iImage)
	{
		m_REAvatarImg.gameObject.SetActive(false);
		m_RETicketImg.gameObject.SetActive(false);
		
		iImage.gameObject.SetActive(true);
	}

    public void setNewFlg(bool ibool)
	{
		m_RENew.SetActive(ibool);
	}

	public void setGameObject(bool ibool)
	{
		this.gameObject.SetActive(ibool);
	}

	public IEnumerator setExecCookingList(string iIncentiveType, string iCD, string iName, string iDescription, string iSkill)
	{
		// Only the exact string "Ticket" takes the ticket path; any other value, null included,
		// shows the avatar.
		if(iIncentiveType == "Ticket"){

			setImage(m_RETicketImg);
            // StartCoroutine fails on an inactive GameObject, so the card must already be active
            // when this runs.
            StartCoroutine(setTicketSprite(iCD));
			// The skill line is hidden only on the ticket path, and the avatar path doesn't turn
			// it back on.
			m_RESkillComment.gameObject.SetActive(false);
		}
		else
		{

			setImage(m_REAvatarImg);
            StartCoroutine(setAvatarSprite(iCD));
		}

		m_REName.text = iName;
		m_RECharaComment.text = iDescription;
		m_RESkillComment.text = string.Format("スキルタイプ : {0}", iSkill);	

		// Yields once after the text is set, while the sprite loads keep running in their own
		// coroutines.
		yield return null;

	}

}
