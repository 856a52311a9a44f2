/*
 * Runs timed ramps on the URP overrides of this object's Volume. Each public trigger sets a flag,
 * resets its timer and enables overrides. Update advances each active timer, writes the blended
 * values and switches the override off when its timer ends. The damage and krafty ramps both write
 * film grain and chromatic aberration, so when both run, the krafty block, which comes later, sets
 * the value each frame. Start must run first, because it fetches the overrides.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class volumeController : MonoBehaviour
{
    Volume volume;
    Camera mainCam;
    LensDistortion lensDistortion;
    FilmGrain filmGrain;
    Bloom bloom;
    DepthOfField depthOfField;
    ChromaticAberration chromaticAberration;

    [SerializeField] Color color2D;
    [SerializeField] Color color3D;
    float distortionDelta,damageDelta,bloomDelta, startDelta, kraftyDelta;
    bool Is3D,IsBloomChange,IsDistortion,IsDamage,IsKrafty;
    void Start()
    {
        mainCam = Camera.main;
        volume = GetComponent<Volume>();
        // The profile must contain all five overrides, because later code uses each field
        // directly.
        volume.profile.TryGet(out lensDistortion);
        volume.profile.TryGet(out filmGrain);
        volume.profile.TryGet(out chromaticAberration);
        volume.profile.TryGet(out depthOfField);
        volume.profile.TryGet(out bloom);
    }

    void Update()
    {
        if (IsDistortion)
        {
            if (distortionDelta >= 1)
            {
                IsDistortion = false;
                lensDistortion.intensity.value = 0;
                lensDistortion.active = false;
            }
            else
            {
                distortionDelta += Time.deltaTime;
                if (Is3D)
                {
                    // sin(πt) climbs from 0 to a peak at t 0.5 and falls back to 0 at t 1. At the
                    // peak the intensity is -0.3 in 3D and +0.3 in 2D.
                    lensDistortion.intensity.value = Mathf.Sin(distortionDelta * Mathf.PI) * -0.3f;
                }
                else
                {
                    lensDistortion.intensity.value = Mathf.Sin(distortionDelta * Mathf.PI) * 0.3f;
                }
            }
        }
        if (IsDamage)
        {
            // The damage fade lasts one second, and the background moves from dim red to black.
            if (damageDelta <= 1)
            {
                damageDelta += Time.deltaTime;
                filmGrain.intensity.value = Mathf.Lerp(1, 0, damageDelta);
                chromaticAberration.intensity.value = Mathf.Lerp(1, 0, damageDelta);
                mainCam.backgroundColor = Color.Lerp(Color.red * 0.8f, Color.black, damageDelta);
            }
            else
            {
                IsDamage = false;
                filmGrain.intensity.value = 0;
                chromaticAberration.intensity.value = 0;
                // A running krafty ramp still drives them, so they stay on for it.
                filmGrain.active = IsKrafty;
                chromaticAberration.active = IsKrafty;
                mainCam.backgroundColor= Color.black;
            }
        }
        if (IsKrafty)
        {
            if (kraftyDelta <= 1)
            {
                // At quarter rate the ramp lasts four seconds, and focus distance moves from 5 to
                // 10.
                kraftyDelta += Time.deltaTime * 0.25f;
                depthOfField.focusDistance .value= Mathf.Lerp(5, 10, kraftyDelta);
                filmGrain.intensity.value = Mathf.Lerp(1, 0, kraftyDelta);
                chromaticAberration.intensity.value = Mathf.Lerp(1, 0, kraftyDelta);
            }
            else
            {
                IsKrafty = false;
                filmGrain.intensity.value = 0;
                chromaticAberration.intensity.value = 0;
                // This mirrors the damage block: the effects stay on if a damage fade is still
                // running.
                filmGrain.active = IsDamage;
                chromaticAberration.active = IsDamage;
                depthOfField.active = false;
                
            }
        }
        if (IsBloomChange)
        {
            // bloomDelta climbs three per second, so the blend finishes in about a third of a
            // second.
            if (bloomDelta >= 1)
            {
                IsBloomChange = false;
                // Sets exact end values for the current mode.
                if (Is3D)
                {
                    bloom.tint.value = color3D;
                    bloom.intensity.value = 2;
                }
                else
                {
                    bloom.tint.value = color2D;
                    bloom.intensity.value = 1;
                }
            }
            else
            {
                bloomDelta += Time.deltaTime * 3;
                if (Is3D)
                {
                    // Each blend starts from the full opposite look, so a switch during a blend
                    // jumps rather than continuing from the current colour.
                    bloom.tint.value = Color.Lerp(color2D, color3D, bloomDelta);
                    bloom.intensity.value = Mathf.Lerp(1, 2, bloomDelta);
                }
                else
                {
                    bloom.tint.value = Color.Lerp(color3D, color2D, bloomDelta);
                    bloom.intensity.value = Mathf.Lerp(2, 1, bloomDelta);
                }
            }
        }
        // During the first second this startup ramp runs after the bloom block, so its intensity
        // is the value that holds.
        if (startDelta <= 1)
        {
            startDelta += Time.deltaTime;
            bloom.intensity.value = Mathf.Lerp(0, 1, startDelta);
        }
    }
    public void GetDamage()
    {
        IsDamage = true;
        damageDelta = 0;
        filmGrain.active = true;
        chromaticAberration.active = true;
    }
    public void Distortion()
    {
        // The mode is captured when the effect starts, so a mode switch during the ramp does not
        // reverse its direction.
        Is3D = BattleSystem.Is2Dor3D;
        distortionDelta = 0;
        lensDistortion.active = true;
        IsDistortion = true;
    }
    public void ChangeBloom()
    {
        Is3D = BattleSystem.Is2Dor3D;
        bloomDelta = 0;
        IsBloomChange = true;
    }
    public void Krafty()
    {
        IsKrafty = true;
        kraftyDelta = 0;
        filmGrain.active = true;
        chromaticAberration.active = true;
        depthOfField.active = true;
    }
}
