/*
 * Keeps a UI image spinning and pulsing while it is active. Each enable hands two coroutines to
 * SceneAttachment.AttachCoroutine: one turns the image through 360 degrees around z every
 * animDuration seconds, and the other swings its scale between 1 and 1.3 over half that time. Both
 * loops end once the image stops reporting IsActive.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using BrataRen.Framework.SceneAttach;

public class AnimateLightBeam : MonoBehaviour
{
    public Image imageToAnimate;
    private int targetValue;
    [SerializeField] private float animDuration = .5f;

    private void Start()
    {
        imageToAnimate = gameObject.GetComponent<Image>();
    }

    private void OnEnable()
    {
        SceneAttachment.AttachCoroutine(LerpRotation());
        SceneAttachment.AttachCoroutine(LerpScale());
    }

    IEnumerator LerpRotation()
    {        
        while (imageToAnimate.IsActive())
        {

            if (imageToAnimate.transform.localRotation.z >= 360)
            {
                imageToAnimate.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 360 - imageToAnimate.transform.localRotation.z));
            }

            float time = animDuration;

            Vector3 startRotation = new Vector3(imageToAnimate.transform.localRotation.x,
                                            imageToAnimate.transform.localRotation.y,
                                            imageToAnimate.transform.localRotation.z);

            Vector3 endRotation = new Vector3(imageToAnimate.transform.localRotation.x,
                                            imageToAnimate.transform.localRotation.y,
                                            imageToAnimate.transform.localRotation.z+360);

            while (time > 0.0f)
            {
                time -= Time.deltaTime;
                // time counts down from animDuration, so time / animDuration falls from 1 to 0 and
                // the Lerp moves from startRotation toward endRotation; Vector3.Lerp clamps the
                // ratio, so a final negative time still lands on the end value.
                Vector3 rotation = Vector3.Lerp(endRotation, startRotation, time / animDuration);
                imageToAnimate.transform.localRotation = Quaternion.Euler(new Vector3(0,0,rotation.z));
                yield return null;
            }
            imageToAnimate.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, endRotation.z));
        }
    }
    IEnumerator LerpScale()
    {
        while (imageToAnimate.IsActive())
        {
            float time = animDuration / 2;

            Vector3 startScale = new Vector3(imageToAnimate.transform.localScale.x,
                                            imageToAnimate.transform.localScale.y,
                                            imageToAnimate.transform.localScale.z);

            Vector3 endScale = new Vector3(1.3f,1.3f,1);

            // Alternates the target: an image already above 1 shrinks back to 1, otherwise it
            // grows to 1.3, so each pass of the outer loop reverses the one before.
            if (imageToAnimate.transform.localScale.x>1)
            {
                endScale = Vector3.one;
            }


            while (time > 0.0f)
            {
                time -= Time.deltaTime;
                imageToAnimate.transform.localScale = Vector3.Lerp(endScale, startScale, time / (animDuration / 2));                
                yield return null;
            }
        }
    }

}
