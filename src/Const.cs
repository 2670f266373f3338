using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000043 RID: 67
public class Const : Singleton<Const>
{
	// Token: 0x060002CB RID: 715
	protected override void Init()
	{
	}

	// Token: 0x060002CC RID: 716 RVA: 0x00015F50 File Offset: 0x00014150
	protected override void UnInit()
	{
	}

	// Token: 0x0400018C RID: 396
	public string modeId = "fxxw";

	// Token: 0x0400018D RID: 397
	public int CarMaxSpeed = 80;

	// Token: 0x0400018E RID: 398
	public float maxMoney = 19.2f;

	// Token: 0x0400018F RID: 399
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
