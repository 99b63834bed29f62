/*
 * Spawns a configured set of effects as children of the host object while it is enabled, and
 * returns them to a pool when it is disabled. Awake loads each unit's prefab by name from a fixed
 * effects folder. OnEnable has each unit take an instance from ObjectRecycler and apply its stored
 * local transform and order, and OnDisable hands the non-UI instances back. ResetNode is an editor
 * path that turns the units into plain child objects.
 */
using UnityEngine;
using System;
using Framework;

public class ParticleSetting : MonoBehaviour 
{
    /// <summary>
    /// One effect entry: the public fields are serialized with the host, while prefab and
    /// instanceObj are runtime state set by LoadResource and InstantiateParticle.
    /// </summary>
    [Serializable]
    public class ParticleUnit
    {
        public string particleName;
        public Vector3 localPos;
        public Vector3 localScale;
        public Vector3 localEulerAngles;
        public int order;
        public bool isUI;

        private GameObject prefab;
        private GameObject instanceObj;

        public void LoadResource()
        {
            if (!string.IsNullOrEmpty(particleName))
            {
                prefab = AResource.Load<GameObject>("default/Game/Effects/" + particleName);
            }
        }

        public void InstantiateParticle(Transform parent)
        {

            // Stops a second OnEnable from spawning a duplicate. RecyleParticle never clears UI
            // instances, so those are reused here when the host is enabled again.
            if (instanceObj) return;
            instanceObj = ObjectRecycler.Instance.InstantiatePrefab(prefab, false);
            if (!instanceObj) return;
            Transform trans = instanceObj.transform;        
            trans.SetParent(parent);
            trans.localPosition = localPos;
            trans.localScale = localScale;
            trans.localEulerAngles = localEulerAngles;
            instanceObj.name = particleName;
            instanceObj.SetActive(true);
            // UI effects carry their order on a UIDepth. Others get a ParticleInfo, which, when
            // newly added to this already active instance, runs Awake at once and so caches its
            // renderers before ModifySortingOrder uses them.
            if (isUI)
            {
                UIDepth uidepth = ExtensionsTools.AddComponentSafe<UIDepth>(instanceObj);
                uidepth.order = order;
                uidepth.isUI = true;
            }
            else
            {
                ParticleInfo renderInfo = ExtensionsTools.AddComponentSafe<ParticleInfo>(instanceObj);
                renderInfo.ModifySortingOrder(order);
            }
            if (instanceObj.layer != parent.gameObject.layer)
            {
                Tools.SetTransformLayer(trans, parent.gameObject.layer);
            }
        }

        public void RecyleParticle()
        {
            // Only non-UI instances are released, and the reference is cleared so the next
            // InstantiateParticle takes a fresh object from the pool.
            if (instanceObj && !isUI)
            {
                ObjectRecycler.Instance.DeactivateLater(instanceObj.gameObject);
                instanceObj = null;
            }
        }


        /// <summary>
        /// Reads a UIDepth's local transform, order and isUI back into this unit, the reverse of
        /// what ResetNode writes out.
        /// </summary>
        public void SaveUIDepethData(UIDepth uidepth, string particleName)
        {
            this.particleName = particleName;
            localPos = uidepth.transform.localPosition;
            localScale = uidepth.transform.localScale;
            localEulerAngles = uidepth.transform.localEulerAngles;
            order = uidepth.order;
            isUI = uidepth.isUI;
        }

    }


    public ParticleUnit[] particleSettings;
    void Awake()
    {     
        if (particleSettings == null || particleSettings.Length == 0)
        {
            // Disabling in Awake stops OnEnable from running for an empty list.
            this.enabled = false;
            return;
        }
        for (int i = 0; i < particleSettings.Length; i++)
        {
            if (particleSettings[i] != null)
            {
                particleSettings[i].LoadResource();
            }
        }
    }

    public void OnEnable()
    {
        for (int i = 0; i < particleSettings.Length; i++)
        {
            if (particleSettings[i] != null)
            {
                particleSettings[i].InstantiateParticle(transform);
            }
        }
    }


    public void OnDisable()
    {
        for (int i = 0; i < particleSettings.Length; i++)
        {
            if (particleSettings[i] != null)
            {
                particleSettings[i].RecyleParticle();
            }
        }
    }

    /// <summary>
    /// Editor menu action: for each named unit it instantiates the prefab directly rather than from
    /// the pool, applies the stored transform and a UIDepth with order and isUI, then destroys only
    /// this component so the children remain as ordinary nodes.
    /// </summary>
    [ContextMenu("还原节点")]
    public void ResetNode()
    {
        for (int i = 0; i < particleSettings.Length; i++)
        {
            var unit = particleSettings[i];
            if (unit == null || string.IsNullOrEmpty(unit.particleName))
                continue;

            GameObject particle = Resources.Load<GameObject>("default/Game/Effects/" + unit.particleName);
            if (particle == null)
            {
                Debug.LogErrorFormat("Not Find Effect:{0} At Path:{1}", unit.particleName, "default/Game/Effects/");
                continue;
            }
            GameObject effectObj = Instantiate<GameObject>(particle);
            effectObj.name = particle.name;
            effectObj.transform.SetParent(transform);
            effectObj.transform.localEulerAngles = unit.localEulerAngles;
            effectObj.transform.localPosition = unit.localPos;
            effectObj.transform.localScale = unit.localScale;
            UIDepth ui = ExtensionsTools.AddComponentSafe<UIDepth>(effectObj);
            ui.order = unit.order;
            ui.isUI = unit.isUI;
        }
        DestroyImmediate(this);
    }
}

public class ParticleInfo : MonoBehaviour
{
	//实际的层级值
	public int order = 0;

	public Renderer[] renders = null;

	void Awake () {
		renders = GetComponentsInChildren<Renderer>(true);
	}

	public void ModifySortingOrder(int targetOrder)
	{
		// Unchanged values are skipped, and order starts at 0, so a request for 0 on a fresh
		// component leaves every renderer's own sorting order untouched.
		if (targetOrder != order) 
		{
			order = targetOrder;
			for (int i = 0; i < renders.Length ;i++) 
			{
				renders[i].sortingOrder = targetOrder;
			}
		}
	}
}
