/*
 * Moves this object to a target's world position on an ease-in curve, then calls back with the
 * given index and destroys itself.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace TalviRio.CustomAnimation
{
    public class CoinAnimationCell : MonoBehaviour
    {
        public void Play(Transform endPoint, int index, Action<int> action)
        {
            // The target is copied into a Vector3 now, so moving endPoint later does not change
            // where the tween ends.
            transform.LeanMove(new Vector3(endPoint.position.x, endPoint.position.y, endPoint.position.z), 0.7f).setEaseInExpo().setOnComplete(() =>
            {
                action(index);
                Destroy(gameObject);
            });


        }

        /// <summary>
        /// Same flight as Play, but over 1 second.
        /// </summary>
        public void Play_WithSize(Transform endPoint, int index, Action<int> action)
        {
            transform.LeanMove(new Vector3(endPoint.position.x, endPoint.position.y, endPoint.position.z), 1f).setEaseInExpo().setOnComplete(() =>
            {
                action(index);
                Destroy(gameObject);
            });


        }
    }
}
