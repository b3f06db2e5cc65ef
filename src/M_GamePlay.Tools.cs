using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tools' part of M_GamePlay: the five tool buttons, a tap on the board while a tool is armed, and each
/// tool's effect when its animation strikes.
/// </summary>
public partial class M_GamePlay {

	//按 M_Tool_Type 顺序的工具按钮
	public ToolManager[] m_ToolButtons = new ToolManager[0];
	//场上还没放下元件的交换手
	private int m_HandCount;

	void InitTools()
	{
		for (int k = 0; k < m_ToolButtons.Length; k++)
			m_ToolButtons[k].InitButtonTool(k);
	}

	/// <summary>The engine's OnMouseUp for the board: a release on an item while a tool is armed.</summary>
	void LateUpdate()
	{
		if (m_gameState != M_GameState.useTools || !Input.GetMouseButtonUp(0)) return;
		Vector3 local = m_transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		int x, y;
		CellOf(local, out x, out y);
		if (InBoard(x, y) && ItemPool[x, y] != null) ClickUp(ItemPool[x, y]);
	}

	/// <summary>A tap on the board while a tool is armed: the tool plays over the tapped item; the hand waits for a second cell.</summary>
	public void ClickUp(GameObject go)
	{
		if (m_gameState != M_GameState.useTools) return;
		Vector3 local = m_transform.InverseTransformPoint(go.transform.position);
		int x, y;
		CellOf(local, out x, out y);
		if (m_tool_Type == M_Tool_Type.MagicCap && ColorOf(Im(x, y)) == 0) return;
		if (m_tool_Type == M_Tool_Type.ExchangeItems) {
			if (!IsMovable(x, y) || m_FirtFingerAnim != null && (Vector2)go.transform.position == m_FirtFingerAnim.m_ExchangeOrigPos) return;
			ToolAnimation hand = (Instantiate(m_Tool, go.transform.position, Quaternion.identity) as GameObject).GetComponent<ToolAnimation>();
			hand.InitExhangeHand(go);
			m_HandCount++;
			if (m_FirtFingerAnim == null) {
				m_FirtFingerAnim = m_Tool_Anim = hand;
				return;
			}
			m_FirtFingerAnim.StartExchange(go.transform.position, true);
			hand.StartExchange(m_FirtFingerAnim.m_ExchangeOrigPos, false);
			m_FirtFingerAnim = null;
		} else {
			m_toolTargetPos = local;
			m_Tool_Anim = (Instantiate(m_Tool, go.transform.position, Quaternion.identity) as GameObject).GetComponent<ToolAnimation>();
		}
		m_gameState = M_GameState.waitToolLaunch;
		if ((int)m_tool_Type < m_ToolButtons.Length) m_ToolButtons[(int)m_tool_Type].ReBackTool(true);
	}

	/// <summary>The tool strikes: hammer the item, broom its row, magic cap a five on its colour, mirror a reshuffle.</summary>
	public void LaunchTool()
	{
		int x, y;
		CellOf(m_toolTargetPos, out x, out y);
		Debug.Log("tool " + m_tool_Type + " at " + x + "," + y);
		isToolMarch = true;
		List<Vector2> cells = new List<Vector2>();
		switch (m_tool_Type) {
		case M_Tool_Type.MagicCap:
			m_FiveMarchColor = Im(x, y).m_Color;
			AddColor(cells, m_FiveMarchColor);
			cells.Remove(new Vector2(x, y));
			cells.Insert(0, new Vector2(x, y));
			m_FiveMarchMultyExploList.Clear();
			m_FiveMarchMultyExploList.AddRange(cells);
			fiveMarchCount = 0;
			//协程结束时减一
			explosionCount = 1;
			m_gameState = M_GameState.waitToFiveMarchExplosion;
			return;
		case M_Tool_Type.ResetAllItems:
			ResetItems();
			return;
		case M_Tool_Type.FlyBroom:
			AddLines(cells, x, y, 0, 1, false);
			ExplodeCells(cells, null);
			break;
		default:
			ExplodeItemAt(x, y);
			break;
		}
		m_gameState = M_GameState.waitToCreateNew;
		waitTime = 0.1f;
	}

	/// <summary>Cancel: the first hand gives its item back. A hand that has put its item down counts off; the last one lets the board check.</summary>
	public void stopEchangeHand(bool isCancel)
	{
		if (isCancel) {
			if (m_FirtFingerAnim != null) m_FirtFingerAnim.StopExchangeHand();
			m_FirtFingerAnim = null;
			return;
		}
		if (--m_HandCount > 0) return;
		m_HandCount = 0;
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (Im(x, y) != null) {
					Im(x, y).X = x;
					Im(x, y).Y = y;
				}
		m_gameState = M_GameState.waitToCheck;
		waitTime = 0.3f;
	}
}
