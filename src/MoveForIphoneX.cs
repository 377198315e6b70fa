/*
 * Once at Start, shifts this object down by 55 local units when IPhoneXUtil reports true; later
 * enables do not move it again.
 */
using UnityEngine;
public class MoveForIphoneX : MonoBehaviour
{

    /// <summary>
    /// Negative, so adding it to y moves the object downward.
    /// </summary>
    float deltaY = -55f;
    private void Start()
    {
        if (IPhoneXUtil.IsIphoneX())
        {
            Move();
        }
    }

    private void Move()
    {

        Vector3 localPosition;
        if (transform.GetComponent<RectTransform>()!=null)
        {
            localPosition = transform.GetComponent<RectTransform>().localPosition;
            localPosition.y = localPosition.y + deltaY;
            transform.GetComponent<RectTransform>().localPosition = localPosition;
        }
        else
        {
            localPosition = transform.localPosition;
            localPosition.y = localPosition.y + deltaY;
            transform.localPosition = localPosition;
        }
    }
}
