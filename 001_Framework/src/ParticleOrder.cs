/*
 * Caches every renderer under the object, inactive ones included, at Awake and copies each
 * renderer's current sorting order into orders every frame.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 用于管理改变Particle渲染层级的类
/// </summary>
public class ParticleOrder : MonoBehaviour 
{
	//特效中存在的所有渲染器
	public Renderer[] renders = null;
	//渲染器原有的层级记录
	public int[] orders = null;

	void Awake () 
	{
		renders = GetComponentsInChildren<Renderer>(true);
		orders = new int[renders.Length];
	}

	void Update()
	{
		//记录在Update时候修改过的粒子层级值
		for (int i = 0; i < renders.Length; i++) 
		{
			orders [i] = renders [i].sortingOrder;
		}
	}
}
