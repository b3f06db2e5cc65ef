using UnityEngine;

/// <summary>
/// Effect of a five-match chain explosion (only referenced as a field type).
/// </summary>
public class MultyExPlosionEffect_5 : MonoBehaviour {
}
