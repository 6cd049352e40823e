/*
 * Makes each body segment trail the one ahead along a short recorded path, then recurses into its
 * child, so one call from the head moves the whole chain. Segments also deal contact damage. Once
 * the head dies, they disappear one after another at 0.25 s intervals.
 */
using UnityEngine;

public class BossSegment : MonoBehaviour {
    public Transform nextSegment;
    public BossSegment childSegment;
    public const float pointDist = 0.15f;
    public const int pointCount = 5;
    /// <summary>
    /// Path history: UpdatePosition treats index 0 as nearest the leader and places the segment
    /// between the last two entries.
    /// </summary>
    Vector3[] points;

    public Sprite[] sprites;
    SpriteRenderer ren;

    private void Awake() {
        ren = GetComponent<SpriteRenderer>();
        points = new Vector3[pointCount];
        for (int i=0; i<pointCount; i++) {
            points[i] = Vector3.Lerp(transform.position, nextSegment.position, i / (float)(pointCount-1));
        }
    }
    public void UpdatePosition() {
        int loops = 5;
        // Pushes points at exactly 0.15 spacing toward the leader and shifts the older ones back,
        // at most five times per call.
        while (Vector3.Distance(nextSegment.position, points[0]) > pointDist && loops-- > 0) {
            for (int i=pointCount-1; i>0; i--) {
                points[i] = points[i-1];
            }
            points[0] = (nextSegment.position - points[1]).normalized * pointDist + points[1];
        }
        // The leader's distance from points[0], divided by 0.15, slides the segment between the
        // last two points; 0.075 puts it halfway, and Vector3.Lerp clamps t above 1.
        transform.position = Vector3.Lerp(points[pointCount - 1], points[pointCount - 2], Vector3.Distance(nextSegment.position, points[0]) / pointDist);
        if (ren) {
            Vector2 dir = points[pointCount - 2] - points[pointCount - 1];
            ren.flipX = dir.x < 0;
            if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y)) ren.sprite = sprites[0];
            else ren.sprite = sprites[dir.y > 0 ? 2 : 1];
        }
        // Depth follows y, for example y = -480 gives z = 2.
        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y + 500) * 0.1f);
        if (childSegment) childSegment.UpdatePosition();
    }

    public void ParentDead() {
        // Each segment waits 0.25 s before hiding, so the death ripples down the chain.
        Invoke(nameof(DoDeath), 0.25f);
    }
    void DoDeath() {
        this.ren.enabled = false;
        GetComponent<ParticleSystem>().Play();
        GetComponent<Collider2D>().enabled = false;
        // Passes the death on to the next segment, which waits its own 0.25 s.
        if (childSegment) childSegment.ParentDead();
    }

    public float damage = 35f;

    void OnTriggerEnter2D(Collider2D collision) {
        // Unlike Enemy, this looks for IDamagable only on the touched object itself, not its
        // children.
        IDamagable cDamagable = collision.GetComponent<IDamagable>();
        if (cDamagable != null && !cDamagable.TestInvuln(this.transform)) {
            cDamagable.TakeDamage(damage, transform);
        }
    }
}
