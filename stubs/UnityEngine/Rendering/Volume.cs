// Stand-in for the Unity engine, not Unity: post-processing volumes whose effects only hold their
// values. The host adds the effects to a profile; TryGet finds them.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public VolumeProfile profile = new VolumeProfile();
    }

    public class VolumeProfile : Object
    {
        public readonly List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// Adding a type the profile already holds just appends another instance here, and TryGet
        /// then returns the first one added; Unity's VolumeProfile.Add throws when that type is
        /// already present.
        /// </summary>
        public T Add<T>() where T : VolumeComponent, new()
        {
            var c = new T();
            components.Add(c);
            return c;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c is T t)
                {
                    component = t;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }

    public class VolumeComponent
    {
        public bool active = true;
    }

    public class VolumeParameter<T>
    {
        public T value;

        public VolumeParameter(T value)
        {
            this.value = value;
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value) : base(value)
        {
        }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value) : base(value)
        {
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
        public ColorParameter tint = new ColorParameter(Color.white);
    }

    public class LensDistortion : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
    }

    public class FilmGrain : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
    }

    public class ChromaticAberration : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
    }

    public class DepthOfField : VolumeComponent
    {
        public FloatParameter focusDistance = new FloatParameter(10f);
    }
}
