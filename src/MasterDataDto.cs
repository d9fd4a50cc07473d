/*
 * Holds the master data response. The static protocolType field selects the AndJson reader, and
 * Deselialize fills an existing instance from that reader. Deselialize walks the top-level object
 * one key/value pair at a time. It reads ver directly, and for each listed section it hands the
 * shared reader to a per-type or generic AndJson deserializer. The loop has no branch for hime or
 * battleScoreMasterData, so Deselialize leaves those fields as they were. The result reports
 * whether the reader finished without error.
 */
using System.Collections.Generic;

/// <summary>
/// マスターデータDTO（master/get の応答。姫情報は別の API で取得する）
/// </summary>
public class MasterDataDto
{
	/// <summary>応答と保存データの読み込み方式</summary>
	public static SgApiClient.ResponseProtocolType protocolType = SgApiClient.ResponseProtocolType.AndJson;

	/// <summary>データバージョン</summary>
	public ulong ver;
	/// <summary>姫情報</summary>
	public List<UH.HimeInfo> hime;
	/// <summary>敵情報</summary>
	public List<EnemyInfoDto> enemy;
	/// <summary>戦闘オブジェクト情報</summary>
	public List<BattleObjectInfo> battleObj;
	/// <summary>敵スキル情報</summary>
	public List<EnemySkillMasterDto> monsterSkill;
	/// <summary>クエストエリア情報</summary>
	public List<QuestAreaInfoDto> questArea;
	/// <summary>クエストステージ情報</summary>
	public List<QuestStageInfoDto> questStage;
	/// <summary>アイテム情報</summary>
	public List<MasterItemData> item;
	/// <summary>ショップ情報</summary>
	public List<MasterShopData> shop;
	/// <summary>課金アイテム情報</summary>
	public List<InAppProductsDto> realMoneyShopItem;
	/// <summary>通常ミッション情報</summary>
	public List<MissionInfoDto> normalMission;
	/// <summary>バトルスコア情報（JsonFx で読む）</summary>
	public object battleScoreMasterData;
	/// <summary>ダウンロード画像情報</summary>
	public List<DownloadImageDto> image;
	/// <summary>リーグ情報</summary>
	public MasterLeagueDto league;
	/// <summary>SNS投稿報酬情報</summary>
	public List<MasterSNSPostIncentiveDto> share;

	#region Json Deserialize
	/// <summary>
	/// [AndJson]デシリアライズ処理
	/// </summary>
	public static bool Deselialize(ref MasterDataDto masterDataDto, AndJsonDeserializer.JsonReader jsonReader)
	{
		// A null or empty reader returns false before any field is touched.
		if (jsonReader.IsNullOrEmpty())
		{
			return false;
		}
		// masterDataDto must already be non-null, because its fields are passed by ref below.
		AndJsonDeserializer.JsonObject jsonObject = new AndJsonDeserializer.JsonObject(jsonReader);
		while (jsonObject.Read())
		{
			AndJsonDeserializer.JsonString key = jsonObject.GetKey();
			AndJsonDeserializer.JsonString val = jsonObject.GetValue();
			// ver is passed to ReadProperty with every key/value pair, before the section
			// branches, instead of having its own Validate branch.
			AndJsonDeserializer.ReadProperty(ref masterDataDto.ver, "ver", ref key, ref val);
			// Each branch passes the same jsonReader that drives the object loop, not the
			// key/value strings, so the section readers work on the shared stream.
			if (AndJsonDeserializer.Validate(jsonObject, "enemy"))
			{
				EnemyInfoDto.Deselialize(ref masterDataDto.enemy, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "battleObj"))
			{
				AndJson.Deselialize(ref masterDataDto.battleObj, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "monsterSkill"))
			{
				EnemySkillMasterDto.Deselialize(ref masterDataDto.monsterSkill, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "questArea"))
			{
				QuestAreaInfoDto.Deselialize(ref masterDataDto.questArea, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "questStage"))
			{
				QuestStageInfoDto.Deselialize(ref masterDataDto.questStage, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "item"))
			{
				AndJson.Deselialize(ref masterDataDto.item, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "shop"))
			{
				AndJson.Deselialize(ref masterDataDto.shop, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "realMoneyShopItem"))
			{
				AndJson.Deselialize(ref masterDataDto.realMoneyShopItem, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "normalMission"))
			{
				MissionInfoDto.Deselialize(ref masterDataDto.normalMission, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "image"))
			{
				AndJson.Deselialize(ref masterDataDto.image, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "league"))
			{
				AndJson.Deselialize(ref masterDataDto.league, jsonReader);
			}
			else if (AndJsonDeserializer.Validate(jsonObject, "share"))
			{
				AndJson.Deselialize(ref masterDataDto.share, jsonReader);
			}
		}
		// On false, any fields filled before the error keep their values in the caller's instance.
		return !jsonReader.IsError();
	}
	#endregion
}
