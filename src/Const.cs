/*
 * Holds shared settings reached through the lazily created Singleton instance: a mode id, a car
 * speed cap, a money cap and ad slot keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class Const : Singleton<Const>
{
	protected override void Init()
	{
	}

	protected override void UnInit()
	{
	}

	public string modeId = "fxxw";

	public int CarMaxSpeed = 80;

	public float maxMoney = 19.2f;

	public List<string> AdList = new List<string>
	{
		"banner",
		"puse",
		"settlement",
		"revive",
		"unlock_game",
		"unlock_house",
		"plus",
		"best",
		"remit",
		"hongbao_game"
	};
}
