// The level scene's boss parts: the boss with its fog, the blood bar and pip, the pooled blood effect.
using UnityEngine;
using UnityEngine.UI;

public static class BossParts
{
	public static void Build(M_GamePlay gp, Transform scaler)
	{
		Engine.Prefab("Pool/" + PoolType.MultyExplosionEffect, delegate
		{
			SkeletonAnimation s = global::Build.Skeleton("MultyExplosionEffect", null, "MultyExplosionEffect");
			s.gameObject.AddComponent<MultyExPlosionEffect>();
			return s.gameObject;
		});
		GameObject fog = Engine.Prefab(null, delegate
		{
			SkeletonAnimation s = global::Build.Skeleton("BossFog", null, "BossFog");
			s.AnimationName = "wu";
			return s.gameObject;
		});
		gp.m_BossPrefab = Engine.Prefab(null, delegate
		{
			SkeletonAnimation s = global::Build.Skeleton("Boss", null, "Boss");
			s.AnimationName = "boss_ruchang";
			s.gameObject.AddComponent<BossManager>().m_BossFog = fog;
			return s.gameObject;
		});
		gp.m_BloodPrefab = Engine.Prefab(null, delegate
		{
			GameObject pip = global::Build.UI("Blood", null, typeof(Image), typeof(BloodManager));
			pip.GetComponent<BloodManager>().m_skillBloodSprite = new Sprite();
			global::Build.Image("full", pip.transform);
			return pip;
		});
		gp.m_BloodBar = global::Build.UI("BossBlood", scaler).transform;
	}
}
