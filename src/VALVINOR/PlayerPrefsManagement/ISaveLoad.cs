/*
 * Contract for types that load from and save into a SaveData object.
 */
using UnityEngine;

namespace VALVINOR.PlayerPrefsManagement
{
	public interface ISaveLoad
    {
        void load(SaveData iSaveData);

		void save(SaveData iSaveData);
    }
}
