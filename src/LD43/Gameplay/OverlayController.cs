/*
 * Draws one extra sprite layer on the player for each equipped sponsorship. The GameManager's
 * SponsorshipAddedOrRemoved event drives it. Adding a sponsorship creates a child object with its
 * own SpriteRenderer, and removing one destroys that child. Every frame, each overlay is swapped
 * to the frame that matches the player's current sprite, so the overlays follow the player's
 * animation.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Rendering;
using MideLix.LD43.Data;
using MideLix.LD43.Managers;

namespace MideLix.LD43.Gameplay
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class OverlayController : MonoBehaviour
    {
        private readonly Dictionary<Sponsorship, SpriteRenderer> _renderers 
            = new Dictionary<Sponsorship, SpriteRenderer>();
        private SpriteRenderer _playerRenderer;

        [UsedImplicitly]
        private void OnEnable()
        {
            _playerRenderer = GetComponent<SpriteRenderer>();
            GameManager.Instance.SponsorshipAddedOrRemoved += AddOrRemoveSponsorship;
        }

        [UsedImplicitly]
        private void Update()
        {
            foreach (var kvp in _renderers)
            {
                kvp.Value.sprite = kvp.Key.overlays.GetOverlayFor(_playerRenderer.sprite);
            }
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            GameManager.Instance.SponsorshipAddedOrRemoved -= AddOrRemoveSponsorship;
        }

        void AddOrRemoveSponsorship(Sponsorship sponsorship, bool added)
        {
            if (added)
            {
                var go = new GameObject(sponsorship.name);
                go.transform.SetParent(transform);
                // A zero local offset keeps the overlay exactly over the player sprite and moving
                // with it.
                go.transform.localPosition = Vector3.zero;
                var renderer = go.AddComponent<SpriteRenderer>();
                _renderers[sponsorship] = renderer;
                renderer.sortingOrder = sponsorship.overlays.sortingLayer;
            }
            else if (_renderers.TryGetValue(sponsorship, out var renderer))
            {
                // Only reached when a renderer exists for this sponsorship, so removing one that
                // was never added does nothing.
                Destroy(renderer.gameObject);
                _renderers.Remove(sponsorship);
            }
        }
    }
}
