/*
 * Holds per-animatronic tuning values and derives movement speed by growing the base speed
 * geometrically with difficulty: base 1 and multiplier 1.32 at difficulty 2 give 1 × 1.32² ≈ 1.74.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game Configs/Animatronic config", fileName = "NewAnimatronicConfig")]
public class AnimatronicConfig : ScriptableObject
{
    public bool closesDoorsBehind = true;
    public float playerCatchDistance = 1f;
    public int lostPlayerTime = 3;
    
    [SerializeField]
    private float m_baseSpeed = 1f,
        m_speedMultiplierPerLevel = 1.32f;
    private float _speed = -1f;
    public float Speed
    {
        get
        {
            return m_baseSpeed * Mathf.Pow(m_speedMultiplierPerLevel, GameManager.Instance.Difficulty);
        }
    }
}
