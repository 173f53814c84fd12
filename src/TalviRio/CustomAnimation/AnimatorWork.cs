/*
 * Spawns bursts of animated clones that fly from one scene transform to another. Each public
 * coroutine instantiates N copies of a prefab under this object, places each one at a start
 * transform, and hands it to CoinAnimationCell to travel to the end transform. It then waits a
 * short real-time gap before spawning the next copy. The Position entries supply the start and end
 * pairs, and each clone destroys itself on arrival. Callers run these through StartCoroutine, as
 * SpinWheel does with GoTotalSpin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System;
using DG.Tweening;

namespace TalviRio.CustomAnimation
{
    public class AnimatorWork : MonoBehaviour
    {
        #region Private
        [Header("Position Data...")]
        [Tooltip("")]
        [SerializeField] private Position BetPosition;
        [SerializeField] private Position FreewinPosition;
        [SerializeField] private Position WinPosition;
        [SerializeField] private Position SpinPosition;

        [Header("GameObject Data...")]
        [Tooltip("")]
        [SerializeField] private GameObject Coin_Obj;
        [SerializeField] private GameObject Spin_Obj;

        #endregion

        /// <summary>
        /// With the default 15 coins and a 0.04 s gap, spawning spans about 0.6 s. Each flight
        /// lasts 0.7 s, so the last coin lands about 1.3 s after the start. Coin_Obj must carry a
        /// CoinAnimationCell, or GetComponent returns null and the call throws.
        /// </summary>
        public IEnumerator Bet_Coin_PositionChange(int value = 15)
        {
            for (int i = 0; i < value; i++)
            {
                GameObject ClonedUnit = Instantiate(Coin_Obj, transform);
                ClonedUnit.SetActive(true);
                // Instantiate with a parent keeps the prefab's local pose, so the world position
                // is set explicitly to the start point.
                ClonedUnit.transform.position = BetPosition.StartPosition.position;
                ClonedUnit.GetComponent<CoinAnimationCell>().Play(BetPosition.EndPosition, index: i, action: (arg) =>
                {
                });
                // The wait uses real time, so the spacing holds even when Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(.04f);
            }

        }

        public IEnumerator Freewin_Coin_PositionChange(int value = 15)
        {
            for (int i = 0; i < value; i++)
            {
                GameObject ClonedUnit = Instantiate(Coin_Obj, transform);
                ClonedUnit.SetActive(true);
                ClonedUnit.transform.position = FreewinPosition.StartPosition.position;
                ClonedUnit.GetComponent<CoinAnimationCell>().Play(FreewinPosition.EndPosition, index: i, action: (arg) =>
                {
                });
                yield return new WaitForSecondsRealtime(.04f);
            }

        }

        /// <summary>
        /// Unlike the other coin bursts, the count has no default; zero or a negative value spawns
        /// nothing.
        /// </summary>
        public IEnumerator Win_Coin_PositionChange(int value)
        {
            for (int i = 0; i < value; i++)
            {
                GameObject ClonedUnit = Instantiate(Coin_Obj, transform);
                ClonedUnit.SetActive(true);
                ClonedUnit.transform.position = WinPosition.StartPosition.position;
                ClonedUnit.GetComponent<CoinAnimationCell>().Play(WinPosition.EndPosition, index: i, action: (arg) =>
                {
                });
                yield return new WaitForSecondsRealtime(.04f);
            }

        }

        /// <summary>
        /// Uses the slower 1 s flight and a 0.06 s gap. SpinWheel passes the won free-spin count
        /// here.
        /// </summary>
        public IEnumerator GoTotalSpin(int value = 3)
        {
            for (int i = 0; i < value; i++)
            {
                GameObject ClonedUnit = Instantiate(Spin_Obj, transform);
                ClonedUnit.SetActive(true);
                ClonedUnit.transform.position = SpinPosition.StartPosition.position;
                ClonedUnit.GetComponent<CoinAnimationCell>().Play_WithSize(SpinPosition.EndPosition, index: i, action: (arg) =>
                {
                });
                yield return new WaitForSecondsRealtime(.06f);
            }
        }

    }

    /// <summary>
    /// Serializable so the start and end transforms can be assigned in the inspector; both must be
    /// set before a burst runs.
    /// </summary>
    [Serializable]
    public class Position
    {
        public string EventName;
        public Transform StartPosition;
        public Transform EndPosition;
    }
}
