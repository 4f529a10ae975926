/*
 * Holds the resource paths the game reads, grouped by screen or feature, in one asset loaded from
 * Resources at "Data/ResourcePath". Each group is a serializable struct kept in a private
 * serialized field so it can be edited in the Inspector, and a static property hands out that
 * group from the shared instance. Callers read a path such as ResourcePath.stage._player, and the
 * first such read loads the asset.
 */
using UnityEngine;

public class ResourcePath : ScriptableObject
{
    /// <summary>
    /// Unity's overloaded == makes a destroyed asset compare equal to null, so the getter also
    /// reloads in that case.
    /// </summary>
    static ResourcePath instanceValue;
    static ResourcePath instance
    {
        get
        {
            // If no asset exists at that Resources path, Load returns null, and every static
            // property below then throws a NullReferenceException when it dereferences instance.
            if(instanceValue == null)
                instanceValue = Resources.Load<ResourcePath>("Data/ResourcePath");
            return instanceValue;
        }
    }

    /// <summary>
    /// Serializable is needed for Unity to store this struct inside the asset and draw it in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public struct Popup
    {
        public string _ifptview;
        public string _commonDG;
        public string _commonSubTitleDG;
    };
    /// <summary>
    /// SerializeField lets Unity store the private field; the static property is the only way other
    /// code reads it.
    /// </summary>
    [SerializeField] Popup m_Popup;
    public static Popup popup
    {
        get
        {
            // The getter returns a copy of the struct, so an assignment such as popup._ifptview =
            // x does not compile; values are changed in the asset.
            return instance.m_Popup;
        }
    }

    [System.Serializable]
    public struct PopupElement
    {
        public string _ifButton;
        public string _ptButton;
        public string _userAvatarButton;
        public string _storeItemButton;
        public string _userRecipeButton;
        public string _remtButton;
        public string _mnButton;
    };
    /// <summary>
    /// Member names and the m_ field names are what Unity keys the saved values by, so renaming
    /// either one loses the value already stored in the asset for that member.
    /// </summary>
    [SerializeField] PopupElement m_PopupElement;
    public static PopupElement popupElement
    {
        get
        {
            return instance.m_PopupElement;
        }
    }

    [System.Serializable]
    public struct CommonTexture
    {
        public string _loading;
        public string _noImage;
        public string _ingredientsRoot;
        public string _nationalFlagsRoot;
        public string _boostsRoot;
        public string _ticketsRoot;
    };
    [SerializeField] CommonTexture m_CommonTexture;
    /// <summary>
    /// Every property reads through instance, so the first access to any group, in any order,
    /// triggers the single Resources.Load.
    /// </summary>
    public static CommonTexture commonTexture
    {
        get
        {
            return instance.m_CommonTexture;
        }
    }

    [System.Serializable]
    public struct LocalizedAsset
    {
        public string _stringFile;
        public string _texturesRoot;
    };
    [SerializeField] LocalizedAsset m_LocalizeAsset;
    public static LocalizedAsset localizeAsset
    {
        get
        {
            return instance.m_LocalizeAsset;
        }
    }

    /// <summary>
    /// Each nested struct needs its own Serializable attribute, or Unity leaves it out of the
    /// asset.
    /// </summary>
    [System.Serializable]
    public struct Audio
    {
        [System.Serializable]
        public struct BGM
        {
            public string _default;
            public string _selectMap;
            public string _selectDefaultStage;
            public string _selectEventStage;
            public string _defaultStage;
        };
        [System.Serializable]
        public struct SE
        {
            public string _getLoginBonus;
            public string _getMissionReward;
            public string _getPresentItem;
            public string _getTreasureItem;
            public string _getResultReward;
            public string _buttonOK;
            public string _buttonNG;
            public string _tapGude;
            public string _releaseMap;
            public string _releaseArea;
            public string _resultStar;
            public string _jump;
            public string _damaged;
            public string _getStageItem;
            public string _unlockGoal;
            public string _gimmickTrigger;
            public string _getPointStar;
            public string _breakRock;
        };
        [System.Serializable]
        public struct Jingle
        {
            public string _resultCook;
            public string _gameClear;
            public string _gameOver;
            public string _resultStage;
        };
        [System.Serializable]
        public struct Voice
        {
            public string _voicesRoot;
        };
        /// <summary>
        /// These paths are read two levels deep, for example ResourcePath.audio._se._jump.
        /// </summary>
        public BGM _bgm;
        public SE _se;
        public Jingle _jingle;
        public Voice _voice;
    };
    [SerializeField] Audio m_Audio;
    public static Audio audio
    {
        get
        {
            return instance.m_Audio;
        }
    }

    [System.Serializable]
    public struct Avatar
    {
        public string _avatarImagesRoot;
        public string _avatarModelsRoot;
        public string _vehicles;
        public string _avatarVoiceRoot;
    };
    [SerializeField] Avatar m_Avatar;
    public static Avatar avatar
    {
        get
        {
            return instance.m_Avatar;
        }
    }

    /// <summary>
    /// This top-level Voice is a separate type from Audio.Voice. Inside Audio the simple name Voice
    /// means the nested one; elsewhere in this class it means this one.
    /// </summary>
    [System.Serializable]
    public struct Voice
    {
        public string _voiceTextRoot;
    };
    [SerializeField] Voice m_Voice;
    public static Voice voice
    {
        get
        {
            return instance.m_Voice;
        }
    }

    [System.Serializable]
    public struct Ticket
    {
        public string _ticketImagesRoot;
    };
    [SerializeField] Ticket m_Ticket;
    public static Ticket ticket
    {
        get
        {
            return instance.m_Ticket;
        }
    }

    [System.Serializable]
    public struct Tutorial
    {
        public string _imagesRoot;
    };
    [SerializeField] Tutorial m_Tutorial;
    public static Tutorial tutorial
    {
        get
        {
            return instance.m_Tutorial;
        }
    }

    [System.Serializable]
    public struct MobileSwitch
    {
        public string _idInputDetail;
    };
    [SerializeField] MobileSwitch m_MobileSwitch;
    public static MobileSwitch mobileSwitch
    {
        get
        {
            return instance.m_MobileSwitch;
        }
    }

    [System.Serializable]
    public struct Home
    {
        /// <summary>
        /// Header only draws a labelled heading above the next field in the Inspector; it changes
        /// neither the stored data nor how code reads the member.
        /// </summary>
        public string _ifptDetail;
        public string _chestDetail;
        public string _chestOpenDetail;
        public string _timeSavingDetail;
        public string _loginBonusDetail;
        public string _movieDetail;
        public string _heWebViewDetail;
        public string _ptbulkDetail;

        //Treasure
        [Header("Treasure")]
        public string _lockChest;
        public string _nullChest;
        public string _openChest;
        public string _releasingChest;

        /// <summary>
        /// This heading repeats the earlier label text, so the Inspector shows two headings with
        /// the same name, and all these fields are plain members of Home.
        /// </summary>
        [Header("Treasure")]
        public string _openTreasureBoxBronze;
        public string _openTreasureBoxSilver;
        public string _openTreasureBoxGold;
        
        //InfoLabel
        [Header("InfoLabel")]
        public string _iflabel;

        //PtICON
        [Header("PtICON")]
        public string PresentImagesRoot;
    };
    /// <summary>
    /// Members are read exactly as declared, and Home's PresentImagesRoot has no leading
    /// underscore, unlike its neighbours.
    /// </summary>
    [SerializeField] Home m_Home;
    public static Home home
    {
        get
        {
            return instance.m_Home;
        }
    }

    [System.Serializable]
    public struct Mission
    {
        public string _mnDetail;
    };
    [SerializeField] Mission m_Mission;
    public static Mission mission
    {
        get
        {
            return instance.m_Mission;
        }
    }

    [System.Serializable]
    public struct SelectStage
    {
        public string _btnStage;
        public string _areaImagesRoot;
        public string _selectBoostPanel;
        public string _selectAvatarPanel;
        public string _warningOverCapacityPanel;
        public string _areaUnlockPanel;
        public string _buyAPPanel;
        public string _selectAvatarButton;
        public string _selectBoostButton;
    };
    [SerializeField] SelectStage m_SelectStage;
    public static SelectStage selectStage
    {
        get
        {
            return instance.m_SelectStage;
        }
    }

    [System.Serializable]
    public struct Stage
    {
        public string _player;
        public string _enemy;
        public string _follower;
        public string _ladder;
        public string _dialTopsRoot;
        public string _dialsRoot;
        public string _dialBottomsRoot;
        public string _stageObjectsRoot;
        public string _continuePanel;
        public string _pausePanel;
        public string _clearKeysRoot;
        public string _getItemEffect;
        public string _headerFace;
    };
    [SerializeField] Stage m_Stage;
    public static Stage stage
    {
        get
        {
            return instance.m_Stage;
        }
    }

    [System.Serializable]
    public struct StageResult
    {
        public string _resultPanel;
        public string _getTreasurePanel;
        public string _resultIncentivePanel;
        public string _gtamaResult;
    };
    [SerializeField] StageResult m_StageResult;
    public static StageResult stageResult
    {
        get
        {
            return instance.m_StageResult;
        }
    }

    [System.Serializable]
    public struct SelectMap
    {
        public string _mapObjectsRoot;
        public string _mapListPanel;
        public string _selectMapButton;
        public string _releaseMap;
    };
    [SerializeField] SelectMap m_SelectMap;
    public static SelectMap selectMap
    {
        get
        {
            return instance.m_SelectMap;
        }
    }

    [System.Serializable]
    public struct Collections
    {
        public string _tagAR;

        //Popup
        [Header("Popup")]
        public string _colDetail;
        
        /// <summary>
        /// A Header applies to the field after it and visually groups what follows, so
        /// _recipeButton also appears under the Popup heading.
        /// </summary>
        public string _recipeButton;
    };
    [SerializeField] Collections m_Collections;
    public static Collections collections
    {
        get
        {
            return instance.m_Collections;
        }
    }

    [System.Serializable]
    public struct CollectionDetail
    {
        public string avaterDetail;
    };
    /// <summary>
    /// Callers must write the field m_collectionsDetail and the member avaterDetail as spelled, and
    /// changing either spelling drops the stored value.
    /// </summary>
    [SerializeField] CollectionDetail m_collectionsDetail;
    public static CollectionDetail collectionsDetail
    {
        get
        {
            return instance.m_collectionsDetail;
        }
    }

    [System.Serializable]
    public struct Cocking
    {
        /// <summary>
        /// The Popup and PopupElement headings in this struct are only Inspector labels and have no
        /// link to the Popup and PopupElement types above.
        /// </summary>
        public string _tagRE;

        //Popup
        [Header("Popup")]
        public string _redetail;
        public string _reisdetail;

        //PopupElement
        [Header("PopupElement")]
        public string _reisbtn;
        public string _reistxt;
    };
    [SerializeField] Cocking m_Cocking;
    public static Cocking cocking
    {
        get
        {
            return instance.m_Cocking;
        }
    }

    [System.Serializable]
    public struct Shop
    {
        public string _btnBoost;
        public string _btnRoom;
        public string _storeItemButton;
        public string _barPack;
        public string _buyDetail;
        public string _storeDetail;
        public string _ageVerifyDetail;
        public string _packDetail;

        //Sale
        [Header("Sale")]
        public string _saleImagesRoot;
    };
    [SerializeField] Shop m_Shop;
    public static Shop shop
    {
        get
        {
            return instance.m_Shop;
        }
    }

    [System.Serializable]
    public struct Menu
    {
        //Invitation
        [Header("Invitation")]
        public string _menuWebViewDetail;
    };
    [SerializeField] Menu m_Menu;
    public static Menu menu
    {
        get
        {
            return instance.m_Menu;
        }
    }

    [System.Serializable]
    public struct UserInfo
    {
        public string _btnIconAvatar;
        
        //UserInfo
        [Header("UserInfo")]
        public string _userInfoAvatarChangeDetail;
        public string _userInfoChangeDetail;
    };
    [SerializeField] UserInfo m_UserInfo;
    /// <summary>
    /// The property is userinfo in lower case while the type is UserInfo; useritems below follows
    /// the same pattern.
    /// </summary>
    public static UserInfo userinfo
    {
        get
        {
            return instance.m_UserInfo;
        }
    }

    [System.Serializable]
    public struct UserItems
    {
        public string _btnBarItem;

        //UserItem
        [Header("UserItem")]
        public string _sellFoodstaffDetail;
        public string _upperLimitReleaseDetail;
    };
    [SerializeField] UserItems m_UserItems;
    public static UserItems useritems
    {
        get
        {
            return instance.m_UserItems;
        }
    }

    [System.Serializable]
    public struct Friends
    {
        public string _bar;

        //Friends
        [Header("Friends")]
        public string _sendFriendsDetail;

        //Sprite
        [Header("Sprite")]
        public string _squareFramePinkRoot;
    };
    [SerializeField] Friends m_Friends;
    public static Friends friends
    {
        get
        {
            return instance.m_Friends;
        }
    }

    [System.Serializable]
    public struct Invitation
    {
        //Invitation
        [Header("Invitation")]
        public string _resultInvitationDetail;
    };
    [SerializeField] Invitation m_Invitation;
    public static Invitation invitation
    {
        get
        {
            return instance.m_Invitation;
        }
    }
    /// <summary>
    /// Like the other groups, this is one struct, one serialized field and one static getter.
    /// </summary>
    [System.Serializable]
    public struct TreasureBoxes
    {
        public string TreasureBoxesImagesRoot;
    };
    [SerializeField] TreasureBoxes m_TreasureBoxes;
    public static TreasureBoxes treasureBoxes
    {
        get
        {
            return instance.m_TreasureBoxes;
        }
    }
}
