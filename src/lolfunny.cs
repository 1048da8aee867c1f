/*
 * When the Player enters this trigger, fully desaturates the image and sets chromatic aberration
 * to full intensity on the referenced Volume.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class lolfunny : MonoBehaviour
{
    public Volume vol;
    public ColorAdjustments colAdj;
    public ChromaticAberration chrom;

    void Start()
    {
        // Start pulls both overrides from the profile; if one is missing, the inspector-assigned
        // field is kept.
        if (vol.profile.TryGet<ChromaticAberration>(out ChromaticAberration foundChrom))
        {
            chrom = foundChrom;
        }

        if (vol.profile.TryGet<ColorAdjustments>(out ColorAdjustments foundColAdj))
        {
            colAdj = foundColAdj;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            colAdj.saturation.value = -100;
            chrom.intensity.value = 1;
        }
    }
}
