using Assets.Scripts.Common;
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Assets.Scripts.Player
{
	/// <summary>
	/// Keeps the camera behind the player at a set distance, damping its yaw and height.
	/// </summary>
	public class SmoothFollowScript : MonoBehaviour {
	 
		
		private Transform _transform;
        private Transform _playerTransform;
        private Transform _finish;
        private CharacterController _playerController;


		Vector3 position;
		bool rotation = false;

		public float distance = 10.0f;
		public float height = 10.0f;
		public float heightDamping = 2.0f;
		public float rotationDamping = 0.8f;

        void Start()
		{
		    _transform = this.GetComponent<Transform>();
			var go = GameObject.FindGameObjectsWithTag(ItemTags.Player).FirstOrDefault();
            _playerTransform = go.GetComponent<Transform>();
            _playerController = go.GetComponent<CharacterController>();
		}

		void Update()
		{
		    
			// A rotation request is handled on the next frame by starting the damping coroutine,
			// in place of one still running.
			if (rotation)
			{
				rotation = false;
				StopAllCoroutines();
				StartCoroutine(ChangeRotationDamping());
			}
		}

	    /// <summary>
	    /// Damping is raised to 7 for half a second so the camera follows a turn quickly, then
	    /// returns to 0.8.
	    /// </summary>
	    private IEnumerator ChangeRotationDamping()
	    {
	        rotationDamping = 7f;
            yield return new WaitForSeconds(.5f);
            rotationDamping = .8f;
        }

		void LateUpdate() 
	    {
	        var target = _playerTransform;
            if (!target)
                return;
	        // The camera freezes at level end so the dance is watched from a fixed spot.
	        if (GameManager.instance.State == GameState.EndLevel)
	            return;
	        
			var wantedRotationAngle = target.eulerAngles.y;
			var wantedHeight = target.position.y + height;
	 
			var currentRotationAngle = this.transform.eulerAngles.y;
			var currentHeight = this.transform.position.y;
	 
            // Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
	 
            // Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
	 
            // Convert the angle into a rotation
			var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	 
            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target

			position = target.position;
            // The look-at target keeps the camera's own height, so the camera looks level rather
            // than down at the player.
            position.y = _transform.position.y;
            _transform.position = new Vector3(position.x, _transform.position.y, position.z);
            _transform.position -= currentRotation * Vector3.forward*distance;
 
            // Set the height of the camera
            if (_playerController.isGrounded)
            {
                // Damped height is used only when the player is grounded above y 0; otherwise the
                // camera keeps its current height.
                if (_playerTransform.position.y > 0)
                    _transform.position = new Vector3(_transform.position.x, currentHeight, _transform.position.z);
                else
                    _transform.position = new Vector3(_transform.position.x, position.y, _transform.position.z);
            }
            else
            {
                _transform.position = new Vector3(_transform.position.x, position.y, _transform.position.z);
            }
            
	 
            // Always look at the target
			_transform.LookAt(position);
        }

        public void SetRotation()
        {
            rotation = true;
        }

    }
}
