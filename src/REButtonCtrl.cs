/*
 * Drives one recipe entry in a list. setRecipeList sets the title, starts loading the avatar
 * sprite, and stores the code and two ticket counts. setRecipeIngredientslList fills up to four
 * ingredient slots by index, and each slot loads its sprite asynchronously. The per-slot arrays
 * stay parallel, so index i in each one describes the same ingredient. setOnTappedEvent wires the
 * button to the caller's handler, and createRIDetailPopup passes the stored state to the
 * Sc30Cocking found in Awake, so Awake must have run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using AssetBundles;

public class REButtonCtrl : EnumCtrl {

	public delegate void OnTapped(REButtonCtrl iButton);

	[Space]
	[SerializeField] private Text m_TitleTxt = null;
	[SerializeField] private Image m_AvaterImg = null;
	[Space]
	[SerializeField] private Button m_Button = null;
	
	[SerializeField] private Image[] m_REISColor = new Image[4];
	[SerializeField] private Image[] m_REISImg = new Image[4];
	[SerializeField] private Text[] m_REISCnt = new Text[4];

	public  TUserRecipeVEntity _entityAC { get; private set;}

	private string  m_RECd = null;
	private int     m_RECnt = 0;
	private int 	m_TicketA = 0;
	private int 	m_TicketS = 0;

	
	private bool[] 	m_REISFlg = new bool[4];
	private Sprite[] m_REISSprite = new Sprite[4];
	private int[] 	m_REISCount = new int[4];
	private int[] 	m_REISUser = new int[4]; 

	private Sc30Cocking m_sc30cocking;
	
	private void Awake()
	{
        // Looks up the scene's Sc30Cocking once; createRIDetailPopup calls into it later, and
        // FindObjectOfType gives null when no active instance exists.
        m_sc30cocking = FindObjectOfType<Sc30Cocking>();
	}

	private void setNum(int iNum)
	{
		// To invalid with number
		if( iNum == 0 )
		{
			// A count of zero tints the avatar black, but a nonzero count doesn't reset the
			// colour, so an entry that was once zero stays black.
			m_AvaterImg.color = Color.black;
		}
		m_RECnt = iNum;
	}

	private IEnumerator setAvatar(string spriteName)
	{
		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, spriteName));
		yield return request;
		var asset = request.GetAsset<Sprite>();
		yield return asset;
		m_AvaterImg.sprite = asset;
	}
    
   private IEnumerator setSprite(Image iImage, string spriteName)
	{
        // Ingredient sprites use the small variant, so ingredient code X loads X_S from the
        // ingredients root.
        string iSpriteName = spriteName + "_S";

		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.commonTexture._ingredientsRoot, iSpriteName));
		yield return request;
		var asset = request.GetAsset<Sprite>();
		yield return asset;
		iImage.sprite = asset;
		Vector2 sizeDelata    = iImage.rectTransform.sizeDelta; 
		
		// The current sizeDelta is read after the sprite is assigned and passed to
		// ImageSizeFitter.Fit as the target box.
		ImageSizeFitter.Fit(iImage, sizeDelata.x , sizeDelata.y);
	}

	public void setRecipeList(string iCD, string iName, string iImage, string iPossess, int iNum, int iTicketA, int iTicketS)
	{
		m_RECd = iCD;

		m_TitleTxt.text = string.Format("{0}",iName);
        StartCoroutine(setAvatar(iImage));
		setNum(iNum);

		m_TicketA = iTicketA;
		m_TicketS = iTicketS;
	}

	public void setRecipeIngredientslList(int iCount, string iREISImg, int iREISCnt, int iREISUser, string IREISFlg)
	{
		// iCount is the slot index 0 to 3, and an index past the four-element arrays throws;
		// activating the image's parent makes the slot visible.
		m_REISImg[iCount].transform.parent.gameObject.SetActive(true);
        StartCoroutine(setSprite(m_REISImg[iCount], iREISImg));
		m_REISCnt[iCount].text = string.Format("{0}",iREISCnt);

		m_REISSprite[iCount] = m_REISImg[iCount].sprite;
		m_REISCount[iCount] = iREISCnt;
		m_REISUser[iCount] = iREISUser;

		// A flag of "0" colours the slot pale yellow and any other string pale pink, the same two
		// colours REDetailCtrl uses for enough and lacking.
		m_REISFlg[iCount] = IREISFlg.Equals("0");

		if(m_REISFlg[iCount]){

			m_REISColor[iCount].color = new Color(1f, 0.9f, 0.5f);
			
		}
		else
		{
			m_REISColor[iCount].color = new Color(1f,0.6f,0.6f);
		}
	}

	public void setOnTappedEvent(OnTapped iAction)
	{
		Button b = m_Button;
		// Clearing first stops repeated calls from stacking handlers; the null check on iAction
		// happens at click time, not when wiring.
		b.onClick.RemoveAllListeners();
		b.onClick.AddListener(() => {
			if (iAction != null)
			{
				iAction(this);
			}
		});
	}
	
	public string getTitleTxt()
	{
		return m_TitleTxt.text;
	}

	public void createRIDetailPopup()
	{
		// Passes the Image array itself rather than sprites, so the receiver reads whatever
		// sprites the slots hold when it runs.
		m_sc30cocking.onClickBtnToREDetailPopup( m_RECd,
		                                        m_TitleTxt.text, 
		                                        m_AvaterImg.sprite, 
		                                        m_RECnt, 
		                                        m_TicketA, 
		                                        m_TicketS, 
		                                        m_REISImg, 
		                                        m_REISCount, 
		                                        m_REISUser, 
		                                        m_REISFlg);

	}
}
