/*
 * A sleeper builds up disturbance and triggers the lose state once it reaches the threshold. In a
 * lit stage the player standing within disturbedRadius disturbs it; in a dark stage a RectLight
 * covering it does. Each Disturb call adds one frame's deltaTime, so with a threshold of 1, about
 * a second of continuous disturbance loses the game. LateUpdate drains the level at the same rate
 * on undisturbed frames.
 */
using UnityEngine;

public class Sleeper : Solid
{
    public RetroAnimator anim;
    private float disturbed;
    public float disturbThreshold = 1;
    public float disturbedRadius = 15;
    private CircleMeter meter;
    private GameObject alert;
    private GameObject curious;
    private bool isDisturbed;

    public override void Start()
    {
        base.Start();
    }

    private void LateUpdate()
    {
        if (!GameManager.GetStageInfo().dark)
        {
            // Every player collider inside the radius adds its own Disturb call this frame.
            Collider2D[] col = Physics2D.OverlapCircleAll(transform.position, disturbedRadius);

            foreach (Collider2D c in col)
            {
                if (c.GetComponent<Player>() != null)
                {
                    Disturb(false);
                }
            }
        }
        

        if (!isDisturbed && alert == null)
        {
            // Decay happens only in the play state and only on frames without a Disturb call.
            if (GameManager.GetGameState() == GameManager.gameState.play)
            {
                disturbed = Mathf.Clamp(disturbed - Time.deltaTime, 0, disturbThreshold);

                if (meter != null)
                    meter.setMeter(disturbed / disturbThreshold);

                if (curious && disturbed == 0)
                {
                    Destroy(curious);
                    curious = null;
                }
            }
        }

        isDisturbed = false;
    }

    public void Disturb(bool max = false)
    {
        if (disturbed >= disturbThreshold || (GameManager.GetGameState() != GameManager.gameState.play))
            return;

        disturbed += Time.deltaTime; //very quick up

        // Alert passes true to fill the meter at once, which always reaches the lose branch below.
        if (max == true)
            disturbed = disturbThreshold;

        if (curious == null)
        {
            SoundManager.PlaySound(SoundManager.SoundType.curious);
            curious = GameManager.CreateAsset(GameManager.assetType.curious, transform.position + new Vector3(0, 8, transform.position.z));
        }

        if (disturbed >= disturbThreshold)
        {
            StageInfo.Lightup();
            GameManager.SetGameState(GameManager.gameState.lose);
            Destroy(curious);
            SoundManager.PlaySound(SoundManager.SoundType.alert);
            alert = GameManager.CreateAsset(GameManager.assetType.alert, transform.position + new Vector3(0, 8, transform.position.z));
            anim.Play("_alert", false);
        }

        isDisturbed = true;
    }

    public void Alert ()
    {
        Disturb(true);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws the disturbance radius in the editor.
        Gizmos.DrawWireSphere(transform.position, disturbedRadius);
    }
}
