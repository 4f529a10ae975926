// The game's save store: bool, int and string values kept in UnityEngine.PlayerPrefs under
// "prefix_key", plus the register of ISaveLoad tables (the *VEntity lists) saved under a key.
using System.Collections.Generic;
using UnityEngine;

namespace VALVINOR.PlayerPrefsManagement {
	public class SaveData : SingletonMonoBehaviour<SaveData> {

		/// <summary>
		/// Registered tables by their save key (the entity type name).
		/// </summary>
		private Dictionary<string, ISaveLoad> m_Registers = new Dictionary<string, ISaveLoad>();

		/// <summary>
		/// The PlayerPrefs key: "prefix_key", or key alone when the prefix is empty.
		/// Row 2 of the type User is "2_User"; its count is "User_count".
		/// </summary>
		private static string makeKey(string iPrefix, string iKey) {
			if (string.IsNullOrEmpty(iPrefix)) {
				return iKey;
			}
			return iPrefix + "_" + iKey;
		}

		public bool get(string iPrefix, string iKey, bool iDefault) {
			// Stored as 0 / 1.
			return PlayerPrefs.GetInt(makeKey(iPrefix, iKey), iDefault ? 1 : 0) != 0;
		}

		public int get(string iPrefix, string iKey, int iDefault) {
			return PlayerPrefs.GetInt(makeKey(iPrefix, iKey), iDefault);
		}

		public string get(string iPrefix, string iKey, string iDefault) {
			return PlayerPrefs.GetString(makeKey(iPrefix, iKey), iDefault);
		}

		public void set(string iPrefix, string iKey, bool iValue) {
			PlayerPrefs.SetInt(makeKey(iPrefix, iKey), iValue ? 1 : 0);
		}

		public void set(string iPrefix, string iKey, int iValue) {
			PlayerPrefs.SetInt(makeKey(iPrefix, iKey), iValue);
		}

		public void set(string iPrefix, string iKey, string iValue) {
			// A null value is kept as an empty string, as Unity does.
			PlayerPrefs.SetString(makeKey(iPrefix, iKey), iValue ?? string.Empty);
		}

		/// <summary>
		/// Registers a table under its key without loading it.
		/// </summary>
		public void addRegister(string iKey, ISaveLoad iSaveLoad) {
			addRegister(iKey, iSaveLoad, false, null);
		}

		/// <summary>
		/// Registers a table under its key. With iIsLoad the table is loaded from the saved rows at
		/// once, and iCallBack (may be null) is called after that.
		/// </summary>
		public void addRegister(string iKey, ISaveLoad iSaveLoad, bool iIsLoad, System.Action iCallBack) {
			m_Registers[iKey] = iSaveLoad;

			if (iIsLoad) {
				iSaveLoad.load(this);
			}

			if (iCallBack != null) {
				iCallBack();
			}
		}

		/// <summary>
		/// Deletes the saved rows of the key (its marker, its count and each indexed row) and
		/// forgets its registration.
		/// </summary>
		public void unregister(string iKey) {
			string aCountKey = makeKey(string.Empty, iKey + "_count");
			int aCount = PlayerPrefs.GetInt(aCountKey, 0);

			for (int i = 0; i < aCount; i++) {
				PlayerPrefs.DeleteKey(makeKey(i.ToString(), iKey));
			}
			PlayerPrefs.DeleteKey(aCountKey);
			PlayerPrefs.DeleteKey(iKey);

			m_Registers.Remove(iKey);
		}
	}
}
