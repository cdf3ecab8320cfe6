/*
 * When stepped on, alerts each Patrol within range with this position, schedules Alert on each
 * Sleeper within range, and plays the configured sound. The editor gizmo draws that range as a
 * blue wire sphere.
 */
using UnityEngine;

public class NoiseMaker : StepOn
{
    public SoundManager.SoundType Sound = SoundManager.SoundType.squeak;
    public float range = 100;
    public override void Step()
    {
        Patrol[] patrols = GameObject.FindObjectsOfType<Patrol>();
        foreach (Patrol o in patrols)
        {
            if (Vector2.Distance(transform.position, o.transform.position) < range)
            {
                o.Alert(transform.position);
            }
        }

        Sleeper[] sleepers = GameObject.FindObjectsOfType<Sleeper>();
        foreach (Sleeper o in sleepers)
        {
            if (Vector2.Distance(transform.position, o.transform.position) < range)
            {
                // The Sleeper's Alert method is called by name after 0.25 seconds, not at once
                // like the Patrol alerts.
                o.Invoke("Alert", 0.25f);
            }
        }

        SoundManager.PlaySound(Sound, false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position,range);
    }
}
