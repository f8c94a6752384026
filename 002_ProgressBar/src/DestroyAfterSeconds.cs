/// <summary>
/// 多少秒后删除对象
/// </summary>

using UnityEngine;

/// <summary>
/// Destroys the whole GameObject, not just this component, _second seconds after Start runs.
/// </summary>
public class DestroyAfterSeconds : MonoBehaviour
{
    public float _second;

    void Start()
    {
        Destroy(this.gameObject, _second);
    }
}
