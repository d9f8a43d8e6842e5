using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>
    /// Chase camera that keeps a fixed distance behind the target and eases its yaw and height
    /// toward the target's.
    /// </summary>
    public class SmoothFollow : MonoBehaviour
    {

        // The target we are following
        [SerializeField]
        public Transform target;
        // The distance in the x-z plane to the target
        [SerializeField]
        private float distance = 10.0f;
        // the height we want the camera to be above the target
        [SerializeField]
        private float height = 5.0f;

        /// <summary>
        /// Rate per second; 0 freezes the yaw, and values of 1/deltaTime or more snap straight to
        /// the target.
        /// </summary>
        [SerializeField]
        private float rotationDamping;
        /// <summary>
        /// Rate per second; 0 keeps the camera at its current height.
        /// </summary>
        [SerializeField]
        private float heightDamping;



        // Use this for initialization
        void Start() { }

        // Update is called once per frame
        void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
                return;

            // Calculate the current rotation angles
            var wantedRotationAngle = target.eulerAngles.y;
            // With height 5 and the target at y 2, the camera aims for y 7.
            var wantedHeight = target.position.y + height;

            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // Places the camera distance metres behind the target along the damped yaw, not along
            // the target's own heading.
            transform.position -= currentRotation * Vector3.forward * distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            // Always look at the target
            transform.LookAt(target);
        }


    }
}
