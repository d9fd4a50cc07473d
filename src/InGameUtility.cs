/*
 * Collects static helpers for instantiating and re-parenting GameObjects, searching parents for
 * components, shuffling lists, building colors and resetting materials, plus the byte encoding
 * used for request and response bodies. Outgoing JSON is turned into UTF-8 bytes, then
 * GZip-compressed, then AES-encrypted. ResponseBodyToString reverses this with decryption,
 * decompression and UTF-8 decoding, and returns null when that fails. One AESCrypt is created
 * lazily and shared by both directions. JSON conversion goes through JsonFx, with exceptions
 * turned into error logs and null results.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Only holds a delegate and exposes its MethodInfo; Method is null when the task was constructed
/// with a null action.
/// </summary>
public class InvokeTask
{
	public delegate void Action();

	private Action _action;

	public InvokeTask(Action action)
	{
		_action = action;
	}

	public System.Reflection.MethodInfo Method
	{
		get { return _action != null ? _action.Method : null; }
	}
}

/// <summary>
/// Generic User Interface utility.
/// </summary>
public class InGameUtility : TalsaRa.MonoBehaviourExtendSingleton<InGameUtility>
{
	/// <summary>
	/// Static cache filled on first use by GetCrypt and then shared by Encrypt and Decrypt.
	/// </summary>
	private static AESCrypt _aesCrypt;
	public InGameUtility()
	{

	}
	/// <summary>
	/// 子ノードに追加
	/// </summary>
	/// <param name="target"></param>
	/// <param name="parent"></param>
	/// <returns></returns>
	public static GameObject AddChild(GameObject target, GameObject parent)
	{
		// With a null parent the target is returned untouched. Otherwise the local transform is
		// reset so the child sits exactly at the parent's origin, unrotated and at unit scale, and
		// it takes the parent's layer.
		if (parent != null)
		{
			Transform t = target.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			t.name = target.name;
			target.layer = parent.layer;
		}
		return target;
	}
	/// <summary>
	/// コンポーネントに対するInstantiate
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="prefab"></param>
	/// <returns></returns>
	public static GameObject InstantiateAddChild(GameObject parent, GameObject prefab)
	{
		GameObject target = Instantiate(prefab) as GameObject;
		// A failed clone or a null parent logs both values. When only the parent is null, the
		// clone is still returned, unparented.
		if (target != null && parent != null)
		{
			Transform t = target.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			// Naming after the prefab drops the "(Clone)" suffix Unity adds to instantiated
			// objects.
			t.name = prefab.name;
			target.layer = parent.layer;
		}
		else
		{
			Debug.LogError(target + " , " + parent);
		}
		return target;
	}
	/// <summary>
	/// コンポーネントに対する位置情報付Instantiate
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="prefab"></param>
	/// <param name="pos"></param>
	/// <param name="rot"></param>
	/// <returns></returns>
	public static GameObject InstantiateAddChild(GameObject parent, GameObject prefab, Vector3 pos, Quaternion rot)
	{
		// The clone is first placed at pos and rot in world space. Setting Transform.parent keeps
		// that world pose, and then only the local scale is forced to one.
		GameObject target = Instantiate(prefab, pos, rot) as GameObject;
		if (target != null && parent != null)
		{
			Transform t = target.transform;
			t.parent = parent.transform;
			t.localScale = Vector3.one; ;
			t.name = prefab.name;
			target.layer = parent.layer;
		}
		return target;
	}

	/// <summary>
	/// Same as the overload above, except that the local scale becomes sca instead of one.
	/// </summary>
	public static GameObject InstantiateAddChild(GameObject parent, GameObject prefab, Vector3 pos, Vector3 sca, Quaternion rot)
	{
		GameObject target = Instantiate(prefab, pos, rot) as GameObject;
		if (target != null && parent != null)
		{
			Transform t = target.transform;
			t.parent = parent.transform;
			t.localScale = sca;
			t.name = prefab.name;
			target.layer = parent.layer;
		}
		return target;
	}

	/// <summary>
	/// 自身または親の中からコンポーネントを返します。
	/// </summary>
	/// <param name="go"></param>
	/// <returns></returns>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		// The object itself is checked first, then each ancestor up to the root; null comes back
		// when no level has a T.
		var comp = go.GetComponent<T>();

		if (comp != null) return comp;
		
		Transform t = go.transform.parent;
		while (t != null && comp == null)
		{
			comp = t.gameObject.GetComponent<T>();
			t = t.parent;
		};
		return comp;
	}

	/// <summary>
	/// 渡されたリストをシャッフルします。
	/// </summary>
	/// <param name="list"></param>
	/// <typeparam name="T"></typeparam>
	public static List<T> ListShuffle<T>(List<T> list)
	{
		// Fisher–Yates shuffle in place: for n from Count - 1 down to 1, element n is swapped with
		// a random index from 0 to n. Integer Random.Range excludes its maximum, hence n + 1. With
		// three items, n = 2 picks k in 0..2, then n = 1 picks k in 0..1. The same list instance
		// is returned.
		int n = list.Count;
		while (n > 1)
		{
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
		return list;
	}
	/// <summary>
	/// 指定したObjectからカメラに向かって向きます。
	/// </summary>
	/// <param name="target"></param>
	public static void Follow(Transform target)
	{
		// Turns the transform's forward axis toward the fixed world point (0, 0, -8).
		target.LookAt(new Vector3(0, 0, -8f));
	}

	/// <summary>
	/// 指定したObjectからカメラに向かって向きます。
	/// </summary>
	/// <param name="target"></param>
	public static void Follow(Transform target, Transform attentionTarget)
	{
		target.LookAt(attentionTarget);
	}

	/// <summary>
	/// 色変換を簡単にします
	/// </summary>
	/// <param name="r"></param>
	/// <param name="g"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static Color ConvertColor(int r, int g, int b)
	{
		// Maps 0–255 channels to Unity's 0–1 range, so (255, 128, 0) becomes (1, about 0.502, 0).
		// Alpha stays at the Color default of 1.
		return new Color(((float)r) / 255f, ((float)g) / 255f, ((float)b) / 255f);
	}
	/// <summary>
	/// 色変換を簡単にします
	/// </summary>
	/// <param name="r"></param>
	/// <param name="g"></param>
	/// <param name="b"></param>
	/// <param name="a"></param>
	/// <returns></returns>
	public static Color ConvertColor(int r, int g, int b, int a)
	{
		return new Color(((float)r) / 255f, ((float)g) / 255f, ((float)b) / 255f, ((float)a) / 255f);
	}

	/// <summary>
	/// マテリアルのTextureスケールを初期化し、すべて返す
	/// </summary>
	/// <param name="go"></param>
	/// <returns></returns>
	public static Material[] InitTextureScale(GameObject go)
	{
		// The active flag is saved and the object switched on for the scan; at the end it is
		// switched back off only if it started inactive.
		bool isActive = go.activeSelf;
		go.SetActive(true);
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
		List<Material> resultMaterials = new List<Material>();

		foreach (var r in renderers)
		{
			// sharedMaterials are assets used by every renderer that references them, so the scale
			// reset reaches all of those renderers. The Exists check resets and returns each
			// material once even when several renderers share it.
			Material[] rmaterials = r.sharedMaterials;
			foreach (var smat in rmaterials)
			{
				if (smat == null) continue;
				if (!resultMaterials.Exists(o => o == smat))
				{
					smat.mainTextureScale = Vector2.one;
					resultMaterials.Add(smat);
				}
			}
		}

		if (isActive == false) go.SetActive(isActive);

		return resultMaterials.ToArray();
	}

	/// <summary>
	/// マテリアルを初期化する
	/// </summary>
	/// <param name="go"></param>
	/// <param name="shader_name"></param>
	public static void InitMaterial(GameObject go, string shader_name = null)
	{
		// Each shared material gets its shader reassigned, either from shader_name when one is
		// given or by looking up its current shader name again, and has its texture scale reset.
		bool isActive = go.activeSelf;
		go.SetActive(true);
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

		foreach (var r in renderers)
		{
			//初期Shaderをすべて再取得する
			Material[] rmaterials = r.sharedMaterials;
			// Rebuilt for each renderer, so a material shared by several renderers is processed
			// once for each of them.
			List<Material> resultMaterials = new List<Material>();
			foreach (var smat in rmaterials)
			{
				if (smat == null)
				{
					Debug.LogError("Error not material : name :" + go.name + "'s children have material");
					continue;
				}

				if (!resultMaterials.Exists(o => o == smat))
				{
					smat.shader = Shader.Find(shader_name == null ? smat.shader.name : shader_name);
					smat.mainTextureScale = Vector2.one;
					resultMaterials.Add(smat);
				}
			}
			if (isActive == false) go.SetActive(isActive);
		}
	}
	
	// インスタンスメソッド
	// byte配列に変換
    public byte[] CreateRequestBody(string json)
    {
		Debug.Log("SaveWorkBase : CreateRequestBody => " + json);
        // Encoding order is UTF-8, then GZip, then AES; ResponseBodyToString undoes these steps in
        // reverse.
        byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(json);
        requestBody = Compress(requestBody);
        requestBody = Encrypt(requestBody);
        return requestBody;
    }

	// レスポンスをstringに変換
    public static string ResponseBodyToString(byte[] bytes)
    {
        // Null or empty input returns null without attempting decryption.
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }

        string jsonStr = null;

        try
        {
            byte[] decBytes = Decrypt(bytes);
            decBytes = Decompress(decBytes);
            jsonStr = System.Text.Encoding.UTF8.GetString(decBytes);
            Debug.Log("ResponseBodyToString => " + jsonStr);
        }
        catch (Exception e)
        {
            // UchihimeLogger gets only the exception type, and only when that singleton exists;
            // Debug.LogError always gets the message.
            if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
            {
                MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataBase#ResponseBodyToString:Error:{0}",
                                                    new object[] { e.GetType().ToString() });
            }
            Debug.LogError ("ResponseBodyToString Exception " + e.Message);
        }

        return jsonStr;
    }

	// 各種Util
	public string ObjectToJson(object obj)
	{
		string json = null;

		// Serialization errors are logged and produce null, the same result as a null input.
		try {
			json = _ObjectToJson(obj);
		}
		catch(Exception e) {
			Debug.LogError ("ObjectToJson Exception " + e.Message);
		}
		
		return json;
	}

	public T JsonToObject<T> (string json)
		where T : class
	{
		T obj = null;

		try
		{
			// Logs the incoming JSON, or a note when it is empty; _JsonToObject then returns null
			// for empty input.
			if(string.IsNullOrEmpty(json))
				Debug.Log ("JsonToObject arg json is null.");
			else
				Debug.Log (json); 
			
			obj = _JsonToObject<T>(json);
		}
		catch(Exception e) {
			Debug.LogError ("JsonToObject Exception " + e.Message);
		}

		return obj;
	}

	private static byte[] Compress(byte[] data)
	{
		// Null or empty arrays pass through Compress, Decompress, Encrypt and Decrypt unchanged,
		// so an empty body stays empty at every stage.
		if (data == null || data.LongLength == 0)
		{
			return data;
		}

		return GZipUtil.Compress(data);
	}

	private static byte[] Decompress(byte[] data)
	{
		if (data == null || data.LongLength == 0)
		{
			return data;
		}

		return GZipUtil.Decompress(data);
	}

	private static byte[] Decrypt(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0)
		{
			return bytes;
		}

		return GetCrypt().Decrypt(bytes);
	}

	private static byte[] Encrypt(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0)
		{
			return bytes;
		}

		return GetCrypt().Encrypt(bytes);
	}

	private static T _JsonToObject<T> (string json)
		where T : class
	{
		
		if(string.IsNullOrEmpty(json))
			return null;

		return JsonFx.Json.JsonReader.Deserialize<T>(json);
	}

	private static string _ObjectToJson(object obj)
	{
		if(obj == null)	return null;

		return JsonFx.Json.JsonWriter.Serialize(obj);
	}

	private static AESCrypt GetCrypt()
	{
		// Built once from GameDefine.ASSET_CRYPT_KEY; every later call returns the cached
		// instance.
		if (_aesCrypt != null)
		{
			return _aesCrypt;
		}

		_aesCrypt = UhihimeCryptManager.CreateCrypt(GameDefine.ASSET_CRYPT_KEY);
		return _aesCrypt;
	}

	#region Utility_Da
	
	public static bool HasAbility(string key, ref GameDefine.AbilityType ability)
	{
		// Wraps the single key in an array so both overloads share one search.
		return HasAbility(new string[] {key}, ref ability);
	}

	public static bool HasAbility(string[] array, ref GameDefine.AbilityType type)
	{
		// Keys are tried in array order against every enum name, comparing lower-cased strings.
		// The first match sets type, logs and returns true. If nothing matches, type keeps the
		// caller's value and false is returned.
		foreach (string key in array)
		{
			foreach(string str in Enum.GetNames(typeof(GameDefine.AbilityType)))
			{
				if(str.ToLower() == key.ToLower())
				{
					// Parsing the enum's own name rather than the key sidesteps Enum.Parse's
					// case-sensitive default.
					type = (GameDefine.AbilityType)Enum.Parse(typeof(GameDefine.AbilityType),str);
					Debug.Log(RichTextUtil.Purple("Ability is exist " + str.ToLower() + "::" + key.ToLower() + "::" + type));
					return true;
				}
			}
		}
		
		return false;
	}
	public static bool HasAttribute(string key, ref GameDefine.AttributeType type)
	{
		return HasAttribute(new string[] {key}, ref type);
	}
	/// <summary>
	/// Same case-insensitive search as HasAbility, run over the AttributeType names.
	/// </summary>
	public static bool HasAttribute(string[] array, ref GameDefine.AttributeType type)
	{
		foreach (string key in array)
		{
			foreach(string str in Enum.GetNames(typeof(GameDefine.AttributeType)))
			{
				if(str.ToLower() == key.ToLower())
				{
					type = (GameDefine.AttributeType)Enum.Parse(typeof(GameDefine.AttributeType),str);
					Debug.Log(RichTextUtil.Purple("Attribute is exist " + key.ToLower() + "::" + type));
					return true;
				}
			}
		}
		return false;
	}
	#endregion
	
}
