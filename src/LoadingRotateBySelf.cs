using UnityEngine;

public class LoadingRotateBySelf : MonoBehaviour {
    public float _RotationSpeed;

	// Use this for initialization
	void Start () {
        // Overrides any Inspector value.
        _RotationSpeed = 0.5f;
	}

    // Update is called once per frame
    void Update()
    {
        // Rotates per frame, so speed depends on frame rate: 0.5° clockwise at 60 fps is 30°/s.
        transform.Rotate(new Vector3(0, 0, -1) * _RotationSpeed);
    }
}
