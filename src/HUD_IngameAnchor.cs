/*
 * Keeps a static list of live anchors so other code can hide or show all of them together, for
 * example around the revive menu. Each anchor adds itself in Start and removes itself in
 * OnDestroy. The player's onDeath event hides each registered anchor's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_IngameAnchor : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and created by the first anchor to run Awake.
    /// </summary>
    private static List<HUD_IngameAnchor> _anchorList;
    private bool _disabled = false;

    public static List<HUD_IngameAnchor> anchorList
    {
        get
        {
            return _anchorList;
        }
    }
    void Awake()
    {
        if (_anchorList == null)
        {
            _anchorList = new List<HUD_IngameAnchor>();
        }
    }

    void Start()
    {
        _anchorList.Add(this);
        // PlayerHealth.Instance must already be set when Start runs.
        PlayerHealth.Instance.onDeath += DisableAnchor;
    }

    void OnDestroy()
    {
        PlayerHealth.Instance.onDeath -= DisableAnchor;
        if (_anchorList.Count > 0)
        {
            _anchorList.Remove(this);
        }
    }

    public void EnableAnchor()
    {
        _disabled = false;
        gameObject.SetActive(true);
    }
    public void DisableAnchor()
    {
        _disabled = true;
        gameObject.SetActive(false);
    }
}
