/*
 * Holds the health of an object that drains while any collider on EnemyLayers is within Radius of
 * it. The drain tints its material red, shrinks a GUITexture bar, and reloads the first level when
 * health runs out.
 */
using UnityEngine;

public class TargetHealth : MonoBehaviour
{
    public Renderer TargetMesh;
    public GUITexture HealthBar;
    public LayerMask EnemyLayers;

    public float MaxHealth = 100;
    public float BaseHitRate = 1f;
    public float Radius = 2f;

    private float startHealthbarWidth;
    private Color startColor;

    public float curHealth;

    private void Start()
    {
        curHealth = MaxHealth;
        startHealthbarWidth = HealthBar.pixelInset.width;
        startColor = TargetMesh.material.color;
    }

    private void Update()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, Radius, EnemyLayers);

        if (hitColliders.Length > 0)
        {
            // Lerp with t = deltaTime removes BaseHitRate × enemy count × deltaTime. Three enemies
            // at rate 1 and 60 fps drain 0.05 per frame, about 3 per second.
            curHealth = Mathf.Lerp(curHealth, curHealth - (BaseHitRate * hitColliders.Length), Time.deltaTime);
        }
        // Red is added on top of the start color by the health lost below 100, so the tint builds up
        // as health drops.
        TargetMesh.material.color = new Color(startColor.r + ((100f - curHealth)*0.01f), 
                                              TargetMesh.material.color.g, TargetMesh.material.color.b);

        // The bar keeps its position and height, and its width is the starting width times the
        // health fraction, so 50 of 100 gives half.
        HealthBar.pixelInset = new Rect(HealthBar.pixelInset.x, HealthBar.pixelInset.y, startHealthbarWidth*(curHealth/MaxHealth), HealthBar.pixelInset.height);

        // Loads the scene at build index 0 once health is used up.
        if (curHealth <= 0.0f) { Application.LoadLevel(0); }
    }
}
