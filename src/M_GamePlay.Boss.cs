using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The boss level's part of M_GamePlay: the boss on its boss-block floors, the hurt positions around them,
/// its blood pips, its skill and its death.
/// </summary>
public partial class M_GamePlay {

	public GameObject m_BossPrefab;
	public GameObject m_BloodPrefab;
	public Transform m_BloodBar;

	[HideInInspector]
	public List<BloodManager> m_Bloods = new List<BloodManager>();
	//技能血的序号，受伤到此处时放技能
	private List<int> m_SkillBloods = new List<int>();
	private JsonData m_BossData;
	private int m_BossW, m_BossH, m_BossMoves;
	private bool isBossSkilling;

	/// <summary>Boss levels: the boss on the level's boss-block floors ('X'), its pips and skill from the level's "boss" data.</summary>
	void InitBoss()
	{
		if (m_leveManager.m_GameMod != M_GameMod.Boss) return;
		m_BossData = m_leveManager.m_Data["boss"];
		int x0 = 9, y0 = 9;
		for (int x = 0; x < 9; x++) {
			for (int y = 0; y < 9; y++) {
				if (FloorPool[x, y].SquareState != M_SquareState.BossBlock) continue;
				x0 = Mathf.Min(x0, x);
				y0 = Mathf.Min(y0, y);
				m_BossW = Mathf.Max(m_BossW, x - x0 + 1);
				m_BossH = Mathf.Max(m_BossH, y - y0 + 1);
			}
		}
		SetBossAt(x0, y0);
		GameObject boss = Instantiate(m_BossPrefab);
		boss.transform.SetParent(m_transform, false);
		boss.transform.localPosition = CellPos(m_BossCenter.x, m_BossCenter.y);
		if (m_BossData.ContainsKey("skillBlood"))
			foreach (JsonData i in m_BossData["skillBlood"]) m_SkillBloods.Add((int)i);
		int n = (int)m_BossData["blood"];
		for (int i = 0; i < n; i++) {
			GameObject pip = Instantiate(m_BloodPrefab);
			pip.transform.SetParent(m_BloodBar, false);
			pip.GetComponent<RectTransform>().anchoredPosition = new Vector2((i - (n - 1) / 2f) * 90, 0);
			m_Bloods.Add(pip.GetComponent<BloodManager>());
			m_Bloods[i].SetSkillBlood(m_SkillBloods.Contains(i));
		}
	}

	/// <summary>The boss's floors from corner (x0, y0) (x0 &lt; 0: none): the old ones freed, the items on the new ones gone, hurt positions beside them.</summary>
	void SetBossAt(int x0, int y0)
	{
		foreach (SquareManager sq in FloorPool) {
			sq.resetBossPosition();
			sq.resetBossHurtPosition();
		}
		if (x0 < 0) return;
		for (int x = x0 - 1; x <= x0 + m_BossW; x++) {
			for (int y = y0 - 1; y <= y0 + m_BossH; y++) {
				bool inX = x >= x0 && x < x0 + m_BossW, inY = y >= y0 && y < y0 + m_BossH;
				if (!InBoard(x, y)) continue;
				if (inX && inY) {
					ItemManager im = Im(x, y);
					ItemPool[x, y] = null;
					if (im != null) im.Explode(0);
					FloorPool[x, y].setBossPosition();
				} else if (inX || inY) {
					FloorPool[x, y].setBossHurtPosition();
				}
			}
		}
		m_BossCenter = new Vector2(x0 + (m_BossW - 1) / 2f, y0 + (m_BossH - 1) / 2f);
	}

	int BossBlood()
	{
		int n = 0;
		foreach (BloodManager b in m_Bloods) if (!b.isDamaged) n++;
		return n;
	}

	/// <summary>An explosion at a hurt position: the first of a move hurts the boss by one pip, the others (and those during its skill) are blocked.</summary>
	void HitBoss(int x, int y)
	{
		BossManager boss = m_leveManager.m_bossManager;
		int blood = BossBlood();
		if (boss == null || !FloorPool[x, y].isBossHurtPosition || blood == 0) return;
		if (IsBossBeenHurt || isBossSkilling) {
			Debug.Log("boss blocks");
			boss.BlockHurt();
			return;
		}
		IsBossBeenHurt = true;
		boss.BeHurt();
		//血从后往前扣
		BloodManager pip = m_Bloods[blood - 1];
		pip.damageIt();
		Debug.Log("boss hurt, blood " + (blood - 1));
		if (blood == 1) {
			boss.BeKilled(IsLastBossInMap(M_GameData.getMapLevel()));
			SetBossAt(-1, 0);
			StartCoroutine(BossWin());
		} else if (m_SkillBloods.Remove(blood - 1)) {
			isBossSkilling = true;
			//本轮爆炸结束后再放技能
			this.delayCall(delegate { BossSkill(boss, pip); }, 0);
		}
	}

	/// <summary>The skill the level names: the boss moves to its next place, or turns items into stones; then the skill pip fills again as a plain one.</summary>
	void BossSkill(BossManager boss, BloodManager pip)
	{
		M_BossSkill skill = (M_BossSkill)(int)m_BossData["skill"];
		Debug.Log("boss skill " + skill);
		boss.LaunchSkill();
		if (skill == M_BossSkill.Move) {
			JsonData to = m_BossData["to"][m_BossMoves++ % m_BossData["to"].Count];
			SetBossAt((int)to[0], (int)to[1]);
			boss.MovePosition(m_transform.TransformPoint(CellPos(m_BossCenter.x, m_BossCenter.y)));
		} else {
			List<Vector2> cells = new List<Vector2>();
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					if (IsMovable(x, y) && Im(x, y).ItemType == M_ItemType.Normal && FloorPool[x, y].SquareState == M_SquareState.Normal && !FloorPool[x, y].isBossHurtPosition)
						cells.Add(new Vector2(x, y));
			for (int k = (int)m_BossData["stones"]; k > 0 && cells.Count > 0; k--) {
				Vector2 p = Common_Expand.randGet(cells);
				cells.Remove(p);
				int x = (int)p.x, y = (int)p.y;
				Destroy(ItemPool[x, y]);
				FloorPool[x, y].setState_Upper(M_SquareState.Block1);
				CreateBlock(x, y, M_SquareState.Block1, false);
			}
		}
		this.delayCall(delegate {
			pip.fillBlood();
			pip.SetSkillBlood(false);
			isBossSkilling = false;
		}, boss.GetComponent<SkeletonAnimation>().state.getDuration("boss_jineng"));
	}

	/// <summary>Won the way a goal-met level is, once the boss is dead.</summary>
	IEnumerator BossWin()
	{
		while (!m_leveManager.IsBossDead) yield return null;
		m_leveManager.EndLevel("Level complete", true);
	}

	/// <summary>No boss level follows in the level's map.</summary>
	public static bool IsLastBossInMap(int level)
	{
		for (int l = level + 1; M_Functions.GetMapIndexFromLevel(l) == M_Functions.GetMapIndexFromLevel(level); l++) {
			M_LevelState s = M_GameData.getLevelState(l);
			if (s == M_LevelState.BOSS_N || s == M_LevelState.BOSS_P) return false;
		}
		return true;
	}
}
