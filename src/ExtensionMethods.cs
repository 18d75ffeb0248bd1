/*
 * Extension helpers for integer powers, tolerant float range checks, string trimming and parsing
 * into int, float and Color, per-axis edits of Transform scale and position, a bounds-based size
 * estimate, enabling or disabling components by type, and a coroutine that animates an Image fill.
 * Size relies on HasComponent to choose which bounds to read; the other helpers stand alone. The
 * parsing helpers treat an empty string as zero and otherwise throw ArgumentException carrying the
 * caller's crashInfo text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    /// <summary>
    /// Multiplies input by itself power times, starting from 1, so 3.ToPowerOf(4) gives 81; a power
    /// of zero or below skips the loop and returns 1, and results beyond int range wrap under
    /// default unchecked arithmetic.
    /// </summary>
    public static int ToPowerOf(this int input, int power)
    {
        int output = 1;
        for (int i = 0; i < power; i++)
        {
            output *= input;
        }
        return output;
    }
    
    /// <summary>
    /// Inclusive at both ends, with Mathf.Approximately letting values within float tolerance of an
    /// end count, so 0.1f + 0.2f still counts as between 0 and 0.3f.
    /// </summary>
    public static bool IsBetween(this float value, float min, float max)
    {
        return (value > min || Mathf.Approximately(value, min)) && (value < max || Mathf.Approximately(value, max));
    }
    
    /// <summary>
    /// Trims the whole string first, then each piece, so " a , b " gives "a" and "b"; empty pieces
    /// are kept, so "a,,b" gives three entries.
    /// </summary>
    public static string[] TrimSplit(this string s, char separator)
    {
        string[] pieces = s.Trim().Split(separator);
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i] = pieces[i].Trim();
        }
        return pieces;
    }
    
    public static string UppercaseFirstLetter(this string s)
    {
        // The length check keeps the index below from throwing on an empty string, which comes
        // back unchanged.
        if(s.Length > 0)
        {
            char[] charArray = s.ToCharArray();
            charArray[0] = char.ToUpper(charArray[0]);
            return new string(charArray);
        }
        return s;
    }

    /// <summary>
    /// Char.GetNumericValue returns -1 for characters with no numeric value, which is the failure
    /// test here; '7' gives 7.
    /// </summary>
    public static int ToInt(this char c, string crashInfo = "no additional info")
    {
        if((int)System.Char.GetNumericValue(c) == -1) throw new System.ArgumentException("Invalid conversion: char ('" + c + "') to int (" + crashInfo + ")");
        return (int)System.Char.GetNumericValue(c);
    }

    public static int ToInt(this string s, string crashInfo = "no additional info")
    {
        // Empty input yields 0 instead of throwing, while whitespace-only text or "12a" fails
        // TryParse and throws.
        if(s.Length < 1) return 0;
        if(!int.TryParse(s, out int result)) throw new System.ArgumentException("Invalid conversion: string (\"" + s + "\") to int (" + crashInfo + ")");
        return result;
    }
    
    /// <summary>
    /// Same empty-means-zero rule as ToInt; float.TryParse here uses the current culture's decimal
    /// separator.
    /// </summary>
    public static float ToFloat(this string s, string crashInfo = "no additional info")
    {
        if(s.Length < 1) return 0;
        if(!float.TryParse(s, out float result)) throw new System.ArgumentException("Invalid conversion: string (\"" + s + "\") to int (" + crashInfo + ")");
        return result;
    }
    
    public static Color ToColor(this string s)
    {
        Color color = Color.white;
        
        // The first attempt accepts forms ColorUtility understands as given, such as "#FF0000" or
        // "red"; the second retries with "#" prepended so bare hex like "FF0000" also parses.
        if(ColorUtility.TryParseHtmlString(s, out color)) return color;
        
        if(!ColorUtility.TryParseHtmlString("#" + s, out color)) throw new System.ArgumentException("Invalid conversion: string (\"" + s + "\") to color");
        return color;
    }

    /// <summary>
    /// Color is a struct, so this returns a modified copy and leaves the argument unchanged.
    /// </summary>
    public static Color WithAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }
    
    /// <summary>
    /// Transform scale and position properties hand back Vector3 copies, so each setter in this
    /// group edits a local copy and assigns it back.
    /// </summary>
    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 tmp = transform.localScale;
        tmp.x = x;
        transform.localScale = tmp;
    }
    
    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 tmp = transform.localScale;
        tmp.y = y;
        transform.localScale = tmp;
    }
    
    public static void SetLocalScaleZ(this Transform transform, float z)
    {
        Vector3 tmp = transform.localScale;
        tmp.z = z;
        transform.localScale = tmp;
    }
    
    /// <summary>
    /// Works in world space; the SetLocalPosition variants below work relative to the parent.
    /// </summary>
    public static void SetPositionX(this Transform transform, float x)
    {
        Vector3 tmp = transform.position;
        tmp.x = x;
        transform.position = tmp;
    }
    
    public static void SetPositionY(this Transform transform, float y)
    {
        Vector3 tmp = transform.position;
        tmp.y = y;
        transform.position = tmp;
    }
    
    public static void SetPositionZ(this Transform transform, float z)
    {
        Vector3 tmp = transform.position;
        tmp.z = z;
        transform.position = tmp;
    }
    
    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 tmp = transform.localPosition;
        tmp.x = x;
        transform.localPosition = tmp;
    }
    
    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 tmp = transform.localPosition;
        tmp.y = y;
        transform.localPosition = tmp;
    }
    
    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 tmp = transform.localPosition;
        tmp.z = z;
        transform.localPosition = tmp;
    }
    
    /// <summary>
    /// Offsets the world position by the given amount along one axis.
    /// </summary>
    public static void AddPositionX(this Transform transform, float x)
    {
        Vector3 tmp = transform.position;
        tmp.x += x;
        transform.position = tmp;
    }
    
    public static void AddPositionY(this Transform transform, float y)
    {
        Vector3 tmp = transform.position;
        tmp.y += y;
        transform.position = tmp;
    }
    
    public static void AddPositionZ(this Transform transform, float z)
    {
        Vector3 tmp = transform.position;
        tmp.z += z;
        transform.position = tmp;
    }

    /// <summary>
    /// Returns the world-space bounds size of the first of SpriteRenderer, MeshRenderer, Collider
    /// or Collider2D found, in that order; otherwise it measures the transformed unit cube corner
    /// to corner, so an unrotated object with world scale (2, 3, 1) gives (2, 3, 1), and rotation
    /// can make components negative.
    /// </summary>
    public static Vector3 Size(this GameObject go)
    {
        if(go.HasComponent<SpriteRenderer>()) return go.GetComponent<SpriteRenderer>().bounds.size;
        if(go.HasComponent<MeshRenderer>()) return go.GetComponent<MeshRenderer>().bounds.size;
        if(go.HasComponent<Collider>()) return go.GetComponent<Collider>().bounds.size;
        if(go.HasComponent<Collider2D>()) return go.GetComponent<Collider2D>().bounds.size;

        Vector3 min = go.transform.TransformPoint(0, 0, 0);
        Vector3 max = go.transform.TransformPoint(1, 1, 1);

        return max - min;
    }
    
    /// <summary>
    /// Same lookup order and fallback as the GameObject overload, applied to the component's
    /// GameObject.
    /// </summary>
    public static Vector3 Size(this Component component)
    {
        if(component.HasComponent<SpriteRenderer>()) return component.GetComponent<SpriteRenderer>().bounds.size;
        if(component.HasComponent<MeshRenderer>()) return component.GetComponent<MeshRenderer>().bounds.size;
        if(component.HasComponent<Collider>()) return component.GetComponent<Collider>().bounds.size;
        if(component.HasComponent<Collider2D>()) return component.GetComponent<Collider2D>().bounds.size;

        Vector3 min = component.transform.TransformPoint(0, 0, 0);
        Vector3 max = component.transform.TransformPoint(1, 1, 1);

        return max - min;
    }

    public static void SetLayer(this GameObject go, string layer)
    {
        // The layer index is looked up by name from the project's layer settings.
        go.layer = LayerMask.NameToLayer(layer);
    }

    /// <summary>
    /// Gets every component of type T and casts each to Behaviour to set enabled; the array only
    /// holds the casts. T must be a Behaviour type, since for others such as Collider the cast
    /// gives null and the assignment throws.
    /// </summary>
    public static void EnableComponents<T>(this GameObject go) where T : Component
    {
        Component[] components = go.GetComponents(typeof(T));
        Behaviour[] behaviours = new Behaviour[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            behaviours[i] = components[i] as Behaviour;
            behaviours[i].enabled = true;
        }
    }
    
    public static void EnableComponents<T>(this Component comp) where T : Component
    {
        Component[] components = comp.GetComponents(typeof(T));
        Behaviour[] behaviours = new Behaviour[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            behaviours[i] = components[i] as Behaviour;
            behaviours[i].enabled = true;
        }
    }

    /// <summary>
    /// Mirrors EnableComponents with the same Behaviour precondition, setting enabled to false.
    /// </summary>
    public static void DisableComponents<T>(this GameObject go) where T : Component
    {
        Component[] components = go.GetComponents(typeof(T));
        Behaviour[] behaviours = new Behaviour[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            behaviours[i] = components[i] as Behaviour;
            behaviours[i].enabled = false;
        }
    }
    
    public static void DisableComponents<T>(this Component comp) where T : Component
    {
        Component[] components = comp.GetComponents(typeof(T));
        Behaviour[] behaviours = new Behaviour[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            behaviours[i] = components[i] as Behaviour;
            behaviours[i].enabled = false;
        }
    }

    public static bool HasComponent<T>(this GameObject gameObject) where T : Component
    {
        // Unity's overloaded null comparison makes a destroyed component count as absent too.
        return gameObject.GetComponent<T>() != null;
    }

    public static bool HasComponent<T>(this Component component) where T : Component
    {
        return component.GetComponent<T>() != null;
    }

    /// <summary>
    /// Must be run with StartCoroutine; the argument check fires on the first step, not at the
    /// call. Fill is interpolated linearly, so going from 0 to 1 over 2 seconds at timeScale 1
    /// gives 0.25 after half a second.
    /// </summary>
    public static IEnumerator fillRateCoroutine(this Image image, float initialFill, float finalFill, float time)
    {
        if(time < Mathf.Epsilon) throw new System.ArgumentException("Invalid time value: " + time);
        initialFill = Mathf.Clamp(initialFill, 0, 1);
        finalFill = Mathf.Clamp(finalFill, 0, 1);
        
        float timeDifference = 0;
        float fillDifference = finalFill - initialFill;
        // Scaling the duration by timeScale while advancing by scaled deltaTime keeps the real
        // duration near the given seconds at a constant timeScale; at timeScale 0 the duration
        // becomes 0 and the loop never runs.
        time *= Time.timeScale;
        
        while(timeDifference < time)
        {
            timeDifference += Time.deltaTime;
            image.fillAmount = initialFill + fillDifference * timeDifference / time;
            // One fill step per frame, applied after that frame has rendered.
            yield return new WaitForEndOfFrame();
        }
    }
}
