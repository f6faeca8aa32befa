/*
 * Tints the child particles' shared emission colour with the selected character's entry, which
 * also recolours every other renderer using that material, then destroys the GameObject after 2
 * seconds.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SelfDestroy : MonoBehaviour {

    public Color[] particalMaterials=  new Color[10];
	// Use this for initialization
	void Start () {

		int currentSelectedCharacter = ObscuredPrefs.GetInt(GameKey.kprefSelectedPlayerNo);
		gameObject.GetComponentInChildren<ParticleSystemRenderer>().sharedMaterial.SetColor("_EmisColor", particalMaterials[currentSelectedCharacter]);
        Invoke("DestroyPartical", 2f);
	}
	
	void DestroyPartical() {
        DestroyImmediate(this.gameObject);
    }
}
