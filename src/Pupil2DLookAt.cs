/*
 * Slides a pupil transform toward the first touch. Update turns the touch into a local x,y target
 * at most radius long, or into the saved start position when there is no touch or the component is
 * inactive; LateUpdate eases the pupil there and keeps the saved z.
 */
using UnityEngine;

public class Pupil2DLookAt : MonoBehaviour
{
    public Camera camera;
	[RedNull]
    public Transform pupil;

    public bool active = true;

    public float radius = 100.0f;

    [Range(0.1f, 25f)]
    public float smooth = 5;

    private Transform _transform;

	private Vector3 _localCoBackup = Vector3.zero;
	private Vector2 _targetCo = Vector2.zero;
    private Vector3 _target = Vector3.zero;

    private Vector2 _inputScreenCo = Vector2.zero;
    private Vector2 _direction = Vector2.zero;
    private Vector2 _transformScreenCo = Vector2.zero;


    private string msg = string.Empty;


    private void Start()
    {
        // Without a pupil the component turns itself off; otherwise Camera.main fills an empty
        // camera field and the pupil's local position is saved as the rest pose.
        if (pupil == null)
        {
            active = false;
            enabled = false;
            return;
        }

        if (camera == null)
        {
            camera = Camera.main;
        }

        _transform = transform;

        _localCoBackup = pupil.localPosition;
    }

    private bool GetInputScreenCo(out Vector2 v)
    {
        bool result = false;
        v.x = 0;
        v.y = 0;

        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            v.x = touch.position.x;
            v.y = touch.position.y;
            result = true;
        }

        return result;
    }

    private void Update()
    {
        if (!active || pupil == null)
        {
            _targetCo = _localCoBackup;
        }
        else
        {
            if (GetInputScreenCo(out _inputScreenCo))
            {
                _transformScreenCo = camera.WorldToScreenPoint(_transform.position);
                _direction = _inputScreenCo - _transformScreenCo;
                // Each axis is divided by half the screen size. On a 1920-wide screen, a touch 480
                // pixels right of the object gives x 0.5; after clamping to length 1 and
                // multiplying by radius 100, that becomes 50.
                _direction.x /= (Screen.width / 2);
                _direction.y /= (Screen.height / 2);

                _targetCo = Vector2.ClampMagnitude(_direction, 1.0f) * radius;
            }
            else
            {
                _targetCo = _localCoBackup;
            }
        }
    }

    private void LateUpdate()
    {
        _target = new Vector3(_targetCo.x, _targetCo.y, _localCoBackup.z);

        // Each frame the pupil covers deltaTime times smooth of the remaining gap, so 0.02 s at
        // smooth 5 moves it 10 percent.
        pupil.localPosition = Vector3.Lerp(pupil.localPosition, _target, Time.deltaTime * smooth);
    }

    private void OnDrawGizmos()
    {
        if (_transform == null)
        {
            _transform = transform;
        }

        if (active)
        {
            Color oldColor = Gizmos.color;
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(_transform.position, radius);
            Gizmos.color = oldColor;
        }
    }
}
