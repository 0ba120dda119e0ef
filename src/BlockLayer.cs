/*
 * Shows an input-blocking overlay from a Resources prefab and removes it either at once or after a
 * delay, through the static reference that each new copy sets in Awake.
 */
using UnityEngine;

/// <summary>
/// Input-blocking overlay; only the most recently shown instance is tracked.
/// </summary>
public class BlockLayer : MonoBehaviour
{
    static BlockLayer m_instance;

	void Awake()
	{
        m_instance = this;
	}

    public static void Show(string name = "BlockLayer")
    {
        Instantiate(Resources.Load<BlockLayer>(name));
    }

    public static void Remove(float delay = 0)
    {
        if (m_instance)
        {
            if (delay > 0)
            {
                // Invoke looks the method up by name, so renaming Dispose would silently stop
                // delayed removal.
                m_instance.Invoke("Dispose", delay);
            }
            else
            {
                m_instance.Dispose();
            }
        }
    }

	public void Dispose()
	{
        Destroy(gameObject);
        // Only clears the reference when it still points here, so disposing an older copy does not
        // forget a newer one.
        if (m_instance == this)
            m_instance = null;
	}

}
