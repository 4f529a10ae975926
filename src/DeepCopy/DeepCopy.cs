using System;
using UnityEngine;

namespace DeepCopy {

	/// <summary>
	/// Server-shaped records for friends and items, built as independent copies.
	/// </summary>
	public class BaseCopy {

		/// <summary>
		/// The public fields must stay serializable, because DeepCopyHelper round-trips them
		/// through JsonUtility.
		/// </summary>
		[Serializable]
		public class Friends {

			public int user_id;
			public int friend_user_id;
			public string comment;
			public string avatar_cd;
			public string friend_user_name;
			public string inquiry_id;
			public string stage_no;
			public int star_total_num;
			public string push_life_type;
		}

		[Serializable]
		public class Items {

			public int user_id;
			public string item_cd;
			public string item_name;
			public string item_description;
			public int item_num;
		}

		/// <summary>
		/// Friends the list copy.
		/// </summary>
		/// <returns>The list copy.</returns>
		/// <param name="iUserId">I user identifier.</param>
		/// <param name="iFriendUser_Id">I friend user identifier.</param>
		/// <param name="iComment">I comment.</param>
		/// <param name="iAvatarCd">I avatar cd.</param>
		/// <param name="iFriendUserName">I friend user name.</param>
		/// <param name="iInquiryId">I inquiry identifier.</param>
		/// <param name="iStageNo">I stage no.</param>
		/// <param name="iStarTotalNum">I star total number.</param>
		/// <param name="iPushLifeType">I push life type.</param>
		public static Friends FriendListCopy (int iUserId, int iFriendUser_Id, string iComment, 
			string iAvatarCd, string iFriendUserName, string iInquiryId, string iStageNo, int iStarTotalNum, string iPushLifeType) {

			// The new object is copied again, so the caller gets an instance that nothing else
			// references.
			Friends _list = DeepCopyHelper.DeepCopy( new Friends() { user_id = iUserId, friend_user_id = iFriendUser_Id, comment = iComment,
				avatar_cd = iAvatarCd, friend_user_name = iFriendUserName, inquiry_id = iInquiryId, stage_no = iStageNo,
				star_total_num = iStarTotalNum, push_life_type = iPushLifeType});
			return _list;
		}

		public static Items ItemListCopy (int iUserId, string iItemCd, string iItemName, string iItemDescription, int iItemNum) {

			Items _list = DeepCopyHelper.DeepCopy( new Items() { user_id = iUserId, item_cd = iItemCd, 
				item_name = iItemName, item_description = iItemDescription, item_num = iItemNum});
			return _list;
		}
	}

	/// <summary>
	/// Deep copy helper.
	/// </summary>
	public static class DeepCopyHelper {

		/// <summary>
		/// Deeps the copy.
		/// </summary>
		/// <returns>The copy.</returns>
		/// <param name="target">Target.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T DeepCopy<T>( T target ) {

			if (target == null) {
				return target;
			}

			string json = JsonUtility.ToJson(target);
			T result = JsonUtility.FromJson<T>(json);

			return result;
		}
	}
}
