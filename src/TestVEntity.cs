/*
 * Two-field entity whose ISaveLoad members forward SaveData to BaseVEntity's own load and save.
 */
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;


public class TestVEntity : BaseVEntity<TestVEntity>, ISaveLoad
{
	public string user_id;
	public string user_name;

    void ISaveLoad.load(SaveData iSaveData)
    {
        load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData)
    {
        save(iSaveData);
    }
}
