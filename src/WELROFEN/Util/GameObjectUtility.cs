using UnityEngine;


namespace WELROFEN.Util {
    /// <summary>
    /// 
    /// Extension methods for manipulating GameObject transforms.
    /// </summary>
    public static class GameObjectUtility {
        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="parent">Parent.</param>
        public static GameObject AddNewChild(string name, GameObject parent) {
            // With a null parent the object stays at scene root, still with the given name.
            GameObject go = new GameObject();
            if (parent != null) {
                go.transform.parent = parent.transform;
                // Assigning transform.parent keeps the world placement, so the local values
                // change; resetting afterwards places the child at the parent's local origin.
                GameObjectUtility.Reset(go);
                // A new GameObject starts on the default layer, so the parent's layer is copied
                // for culling and raycasts.
                go.layer = parent.layer;
            }
            go.name = name;
            return go;
        }
        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="parent">Parent.</param>
        public static GameObject AddChild(GameObject parent) {
            GameObject go = new GameObject();
            if (parent != null) {
                go.transform.parent = parent.transform;
                GameObjectUtility.Reset(go);
                go.layer = parent.layer;
            }
            return go;
        }
        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="parent">Parent.</param>
        public static GameObject AddChild(string name, GameObject parent) {
            GameObject go = GameObjectUtility.AddChild(parent);
            go.name = name;
            return go;
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="parent">Parent.</param>
        public static T AddChild<T>(string name, GameObject parent) where T: Component {
            GameObject go = GameObjectUtility.AddChild(name, parent);
            return go.AddComponent<T>();
        }
        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="parent">Parent.</param>
        /// <param name="child">Child.</param>
        public static GameObject AddChild(GameObject parent, GameObject child) {
            // Reusing child.name drops the "(Clone)" suffix that Instantiate adds.
            var clone = Clone(child.name, child);

            // Move Scene
            clone.transform.SetParent(parent.transform);

            return clone;
        }
        /// <summary>
        /// Reset the specified gameObject.
        /// 
        /// This method resets the localPosition, localRotation and localScale of the GameObject. Same as ResetTransform
        /// </summary>
        /// <param name="gameObject">Game object.</param>
        public static void Reset (GameObject gameObject)
        {
            Transform transform = gameObject.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Clone the specified <param>name</param> and <param>prefab</param>.
        /// 
        /// This method clones the passed GameObject.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="prefab">Prefab.</param>
        public static GameObject Clone(string name, GameObject prefab)
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.name = name;
            return go;
        }

		/// <summary>
		/// Deletes game object. Checks for null obj before destroying it.
		/// </summary>
	 	public static void DestroyGameObject(Object obj)
	    {
	        // Unity's == also treats already destroyed objects as null, so they are skipped.
	        if (obj == null)
	        {
	            return;
	        }
			GameObject.Destroy(obj);
	    }

		public static void ResetZPositionAndScale(GameObject go){
			Transform t = go.transform;
			t.localPosition = new Vector3 (t.localPosition.x, t.localPosition.y, 0f);
			t.localScale = Vector3.one;
		}

		public static void ResetZPositionAndScaleInChildren(GameObject go){
			// Only direct children are visited; grandchildren keep their z and scale.
			foreach (Transform child in go.transform) {
				child.localPosition = new Vector3 (child.localPosition.x, child.localPosition.y, 0f);
				child.localScale = Vector3.one;
			}
		}

		public static void SetCoordinates(GameObject go, float xPos, float yPos, float zRotation, float xScale, float yScale){
			go.transform.localPosition = new Vector3 (xPos, yPos, 0f);
			// This also sets the x and y rotation to 0.
			go.transform.localEulerAngles = new Vector3 (0f, 0f, zRotation);
			go.transform.localScale = new Vector3 (xScale, yScale, 1f);
		}

		public static void ResetZPositionRecursively(GameObject parent){
			// This includes the parent's own Transform and all descendants, but skips inactive
			// ones.
			Transform[] transforms = parent.GetComponentsInChildren<Transform> ();
			foreach (Transform t in transforms) {
				t.localPosition = new Vector3 (t.localPosition.x, t.localPosition.y, 0f);
			}
		}

		public static bool IsNullOrDisabled(GameObject go){
			if (go == null) {
				return true;
			}
			else {
				// activeSelf ignores the parents, so an object under an inactive parent still
				// counts as enabled.
				return !go.activeSelf;
			}
		}

		public static void DeleteAllChildren(GameObject parent){
			// Destroy is deferred to the end of the frame, so the children still exist after this
			// loop.
			foreach (Transform child in parent.transform) {
				Object.Destroy (child.gameObject);
			}
			// Detaching removes the children from the parent at once, so childCount is 0 before
			// they are actually destroyed.
			parent.transform.DetachChildren ();
		}
    }
}
