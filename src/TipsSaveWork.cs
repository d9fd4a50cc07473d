/// <summary>
/// Saves and loads tips data as encrypted JSON at a fixed path, using the base pipeline with a
/// crypt built once from the tips key.
/// </summary>
public class TipsSaveWork : SaveWorkBase
{
	public TipsSaveWork()
	{
	}

	public override void Setup()
	{
	}

	protected override string GetFilePath()
	{
		return GameDefine.TIPS_DATA_PATH;
	}

	protected override AESCrypt GetCrypt()
	{
		if (_aesCrypt != null)
		{
			return _aesCrypt;
		}
		_aesCrypt = UhihimeCryptManager.CreateCrypt(GameDefine.TIPS_CRYPT_KEY);
		return _aesCrypt;
	}

	public void Save(TipsDataDto saveData)
	{
		_Save(saveData);
	}

	public TipsDataDto Load()
	{
		return _Load<TipsDataDto>();
	}
}
