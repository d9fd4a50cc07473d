using System.Collections.Generic;

/*********************
 * クエスト挑戦取得用
 *********************/
public class QuestDataDto
{
	// クエスト挑戦時にLvが上がったら使用した行動コスト減少
	public UserCostStatus				cost;

	// クエスト進行情報
	public TempServerQuestStatus		quest;
	// ゲストデータ情報
	public NextGuestDto					nextGuest;
	// クエス挑戦に適用「したアイテム＋効果」情報
	public List<ActiveItemEffectData>	activeItemEffects;
	// アルタイヤ所持ヒメ一覧
	public List<UserHimeStatus>			himeList;
	// ゲスト相手のヒメステータス情報
	public HimeStatus					guestHime;
	
	// リーグ情報
	public LeagueStartDto				league;
	// リーグ対戦相手ヒメ一覧 (リーグでもguestHimeを使用) = 10体
	public List<GuestHimeStatus>		leagueRivals;
}
