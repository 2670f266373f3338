/*
 * Plain Inspector data: three GameObject fields and three Texture fields, with no behavior.
 */
using DG.Tweening;
using UnityEngine;

public class SvaePlaceObjInfo : MonoBehaviour
{
	public GameObject obj1;

	public GameObject obj2;

	public GameObject obj3;

	public Texture tex1;

	public Texture tex2;

	public Texture tex3;
}
