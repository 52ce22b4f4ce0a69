// Stand-in for the ProCamera2D asset (a 2D camera): the camera follows its first target, with that
// target's offset, kept within the numeric boundaries; a shake is recorded.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>
        /// Influence and duration are ignored, so the target counts fully at once; ProCamera2D
        /// weights each target by its influences and eases it in over the duration.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f,
            float duration = 0f, Vector2 targetOffset = default)
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        /// <summary>The view's edges stay within the boundaries; a view wider than them is centred.</summary>
        void LateUpdate()
        {
            if (CameraTargets.Count == 0 || CameraTargets[0].TargetTransform == null) return;
            CameraTarget target = CameraTargets[0];
            Vector3 position = transform.position;
            float x = target.TargetTransform.position.x + target.TargetOffset.x;
            float y = target.TargetTransform.position.y + target.TargetOffset.y;
            ProCamera2DNumericBoundaries bounds = GetComponent<ProCamera2DNumericBoundaries>();
            Camera view = GetComponent<Camera>();
            if (bounds != null && view != null)
            {
                float halfWidth = view.orthographicSize * Screen.width / Screen.height;
                float left = bounds.LeftBoundary + halfWidth, right = bounds.RightBoundary - halfWidth;
                x = left > right ? (bounds.LeftBoundary + bounds.RightBoundary) / 2f : Mathf.Clamp(x, left, right);
            }
            transform.position = new Vector3(x, y, position.z);
        }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float LeftBoundary = float.NegativeInfinity;
        public float RightBoundary = float.PositiveInfinity;
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        public int shakes { get; private set; }

        public void Shake(float shakeDuration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f,
            Vector3 startAt = default, float smoothness = 0.1f, bool ignoreTimeScale = false)
        {
            // Only counts the call and the camera never moves, unlike ProCamera2D's shake.
            shakes++;
        }
    }
}
