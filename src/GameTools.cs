using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// A class that holds some static utility methods and numerics.
/// </summary>
public static class GameTools
{
    /// <summary>
    /// Both Grayscale2Hex overloads index this string with 0..14, so full intensity reads 'f'.
    /// </summary>
    private static string hex = "0123456789abcdf"; //f is not for int, we need a value larger than 14 (15 string len, n=14) - use with Grayscale2Hex

    /// <summary>
    /// Compares exact runtime types, so subclasses of these types and all other types fall back to
    /// Carbody.
    /// </summary>
    public static CarComponents GC_ComponentToCarComponents(GC_Component comp)
    {
        if (comp.GetType() == typeof(GC_BodyComponent))
            return CarComponents.CarTexture;
        else if (comp.GetType() == typeof(GC_GloveComponent))
            return CarComponents.Glove;
        else if (comp.GetType() == typeof(GC_HiddenLightComponent))
            return CarComponents.HiddenLight;
        else if (comp.GetType() == typeof(GC_SkidComponent))
            return CarComponents.Skid;
        else if (comp.GetType() == typeof(GC_TCoreComponent))
            return CarComponents.TCore;
        else
            return CarComponents.Carbody;
    }

    #region Physics and Damage and Mass Center
    /// <summary>
    /// Checks a gameObject to see if it is inside the LayerMask.
    /// </summary>
    public static bool IsInLayerMask(GameObject obj, LayerMask mask)
    {
        return ((mask.value & (1 << obj.layer)) > 0);
    }

    /// <summary>
    /// Checks a gameObject to see if it is inside the LayerMask.
    /// </summary>
    public static bool IsInLayerMask(int layer, LayerMask mask)
    {
        return ((mask.value & (1 << layer)) > 0);
    }

    /// <summary>
    /// Wrapper method for Debug.Log.
    /// </summary>
    public static void Print(object message, Object context = null)
    {
        // Logs only when GameInfo.USE_DEBUG is set. The context is passed only when present, so
        // the log entry can point at that object.
        if (GameInfo.USE_DEBUG)
        {
            if (!context)
                Debug.Log(message);
            else
                Debug.Log(message, context);
        }
    }

    /// <summary>
    /// Returns a list containing all CarInfo objects (or null) inside or near (very near) the sphere's volume. Note that sometimes the car's raycasting will violate this (Which makes the car think it's inside the volume when it's not).
    /// </summary>
    /// <param name="position"></param>
    /// <param name="radius"></param>
    /// <param name="mask"></param>
    /// <returns></returns>
    public static List<CarInfo> OverlapCarsInsideSphere(Vector3 position, float radius, LayerMask mask)
    {
        // The result is never null and is empty when nothing overlaps.
        List<CarInfo> result = new List<CarInfo>();

        Collider[] colliders = Physics.OverlapSphere(position, radius, mask.value);
        for (int i = 0; i < colliders.Length; i++)
        {
            CarInfo car = colliders[i].GetComponentInParent<CarInfo>();
            // A car with several colliders is listed once, and colliders with no CarInfo in their
            // parents are skipped.
            if (car != null && !result.Contains(car))
            {
                result.Add(car);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns a list containing all Rigidbody inside or near (very near) the sphere's volume.
    /// </summary>
    public static List<Rigidbody> GetOverlappingRigidbodies(Vector3 position, float radius, LayerMask affectedLayers)
    {
        List<Rigidbody> result = new List<Rigidbody>();

        List<Collider> explosionAffectedColliders = new List<Collider>(Physics.OverlapSphere(position, radius, affectedLayers.value));
        // Walks the overlap array backwards, so the result order is the reverse of the overlap
        // order.
        for (int i = (explosionAffectedColliders.Count - 1); i >= 0; i--)
        {
            // Wheel colliders are excluded by exact type. Each body is looked up on the collider
            // itself, then in its children, then in its parents, and is listed once.
            if (explosionAffectedColliders[i].GetType() != typeof(WheelCollider))
            {
                Rigidbody rb = explosionAffectedColliders[i].rigidbody;
                if (rb == null)
                {
                    rb = explosionAffectedColliders[i].GetComponentInChildren<Rigidbody>();
                    if (rb == null)
                    {
                        rb = explosionAffectedColliders[i].GetComponentInParent<Rigidbody>();

                        if (rb != null && !result.Contains(rb))
                            result.Add(rb);
                    }
                    else if (!result.Contains(rb)) result.Add(rb);
                }
                else if (!result.Contains(rb)) result.Add(rb);
            }
        }

        return result;
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;

        System.Random rnd = new System.Random();

        // Fisher-Yates shuffle in place. rnd.Next(0, n) already returns 0..n-1, so "% n" changes
        // nothing.
        while (n > 1)
        {
            int k = rnd.Next(0, n) % n;
            n--;

            T val = list[k];
            list[k] = list[n];
            list[n] = val;
        }
    }

    /// <summary>
    /// Swaps the values of the two given int references.
    /// </summary>
    public static void SwapInt(ref int val1, ref int val2)
    {
        // Swaps without a temporary. For example, 3 and 5 become 8 and 3, then 5 and 3. Unchecked
        // int overflow wraps and still gives the right pair.
        val1 = val2 + val1;
        val2 = val1 - val2;
        val1 = val1 - val2;
    }

    /// <summary>
    /// Swaps the objects in memory (note that it creates a copy of the object for it to work!).
    /// </summary>
    public static void Swap<T>(ref T obj1, ref T obj2)
    {
        // For reference types only the references are exchanged, while value types are copied.
        T backup = obj1;
        obj1 = obj2;
        obj2 = backup;
    }

    /// <summary>
    /// A method that applies explosion damage to the given target. Returns the amount of the damage applied. Use the distributeDamage flag to hurt with a less amount of damage based on the distance from the blast.
    /// </summary>
    public static float ApplyExplosionDamage(GameObject target, CarInfo source, Vector3 explosionPoint, float force, float explosionRadius, float damage, bool distributeDamage = true)
    {
        // Looks for the rigidbody in the same order as GetOverlappingRigidbodies: the object
        // itself, then its children, then its parents.
        Rigidbody rb = target.rigidbody;
        float appliedDamage = damage;

        if (rb == null)
        {
            rb = target.GetComponentInChildren<Rigidbody>();
            if (rb == null)
            {
                rb = target.GetComponentInParent<Rigidbody>();
            }
        }

        if (rb != null) //apply damage to cars and other objects
        {
            // Force is scaled by mass so every body gets the same push per unit mass. The radius
            // passed is doubled, so bodies up to twice explosionRadius still move.
            rb.AddExplosionForce(force * rb.mass, explosionPoint, explosionRadius * 2);

            //other objects that have rigid body components
            ExplosiveBarrel exb = rb.GetComponent<ExplosiveBarrel>();

            // Barrels are triggered instead of damaged. Bodies that are neither barrels nor cars
            // only receive the force.
            if (exb != null)
            {
                exb.TriggerBarrel(source);
            }
            else
            {
                CarInfo carInfo = rb.GetComponent<CarInfo>();
                if (carInfo != null)
                {
                    if (distributeDamage)
                    {
                        // damage * (1 - (d²/r²)³). For example, damage 100, r 10 and d 5 give a
                        // ratio of 0.25 and 98.4 damage, while d = r gives 0. Distance is measured
                        // from the target, not from its rigidbody.
                        float sqrDist = (target.transform.position - explosionPoint).sqrMagnitude;
                        float newValue = sqrDist / (explosionRadius * explosionRadius);
                        float explosionDamage = -damage * (newValue * newValue * newValue) + damage;
                        appliedDamage = explosionDamage;
                    }

                    if (source != null)
                        carInfo.ApplyDamage(source.gameObject, appliedDamage, true, explosionPoint);
                    else
                        carInfo.ApplyDamage(null, appliedDamage, true, explosionPoint);
                }
            }
        }

        // Returns the full damage when distribution is off or no car was hit.
        return appliedDamage;
    }
    #endregion

    #region Math and Mapping
    /// <summary>
    /// Snippet from http://www.arduino.cc//en/Reference/Map
    /// </summary>
    public static float MapValueToRange(float value, float oldMin, float oldMax, float newMin, float newMax)
    {
        // Linear remap without clamping; for example, 5 from 0..10 to 0..60 gives 30. oldMin equal
        // to oldMax divides by zero.
        return (value - oldMin) * (newMax - newMin) / (oldMax - oldMin) + newMin;
    }

    ///<summary>
    ///Evaluates the cosine function (in radians) and maps its -1,1 to the min,max range.
    ///</summary>
    public static float MappedCos(float value, float min, float max)
    {
        // Cos(0) gives max and Cos(PI) gives min.
        return GameTools.MapValueToRange(Mathf.Cos(value), -1, 1, min, max);
    }

    /// <summary>
    /// Does exacltly the same as Mathf.Lerp without clamping the 'value' between 0 and 1.
    /// </summary>
    public static float UnclampedLerp(float from, float to, float value)
    {
        // Extrapolates: from 0, to 10 and value 2 give 20.
        return ((1.0f - value) * from) + (value * to);
    }

    /// <summary>
    /// Projects the 'vec' vector onto a plane defined by a normal orthogonal to the plane.
    /// </summary>
    public static Vector3 ProjectOntoPlane(Vector3 vec, Vector3 planeNormal)
    {
        // Exact only when planeNormal has unit length.
        return vec - Vector3.Dot(vec, planeNormal) * planeNormal;
    }

    /// <summary>
    /// Returns a quaternion representing a rotation around a given axis with a 'random' magnitude.
    /// </summary>
    public static Quaternion GetRandomRotation(Vector3 aroundAxis)
    {
        // The int overload of Random.Range gives whole degrees 0..359. The axis is scaled as Euler
        // angles, so this is a true axis rotation only for a single world axis.
        return Quaternion.Euler(aroundAxis * UnityEngine.Random.Range(0, 360));
    }

    /// <summary>
    /// Returns the color name in string
    /// </summary>
    public static string ColorToName(Color col)
    {
        // Only the listed Unity constants are recognised. Any other colour, including Color.white,
        // reads "white".
        if (col == Color.black)
            return "black";
        else if (col == Color.blue)
            return "blue";
        else if (col == Color.cyan)
            return "cyan";
        else if (col == Color.gray)
            return "gray";
        else if (col == Color.green)
            return "green";
        else if (col == Color.magenta)
            return "magenta";
        else if (col == Color.red)
            return "red";
        else if (col == Color.yellow)
            return "yellow";
        else
            return "white";
    }

    ///<summary>
    ///Converts the specified seconds into the minutes:seconds format string.
    ///</summary>
    public static string FormatSecondsToMinutes(float seconds)
    {
        // 125 seconds gives "02 : 05". Minutes do not wrap at 60.
        int minInt = (int)seconds / 60;
        int sec = (int)seconds % 60;

        string minPrefix = minInt >= 10 ? string.Empty : "0";
        string secPrefix = sec >= 10 ? string.Empty : "0";

        return minPrefix + minInt.ToString() + " : " + secPrefix + sec.ToString();
    }

    /// <summary>
    /// Resturns the HH:mm:ss formatted string of the given time in seconds. Source: http://stackoverflow.com/questions/463642/how-can-i-convert-seconds-into-minutes-and-seconds-in-c-sharp
    /// </summary>
    public static string SecToTimeFormat(double secs)
    {
        // TimeSpan.Hours drops whole days, so 90000 seconds reads 01:00:00.
        System.TimeSpan t = System.TimeSpan.FromSeconds(secs);

        return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
    }

    public static float SignedAngle(Vector3 a, Vector3 b, bool use360Angle = false)
    {
        // The sign comes from the y of the cross product. Positive means b is clockwise from a
        // seen from above. Sign(0) is 1, so parallel vectors count as positive. The range is
        // -180..180, or 0..360 with use360Angle.
        float angle = Vector3.Angle(a, b) * Mathf.Sign(Vector3.Cross(a, b).y);
        if (use360Angle && angle < 0)
        {
            angle += 360;
        }
        return angle;
    }
    #endregion

    #region TK2D Math
    /// <summary>
    /// Converts a Color to TK2D style hexadecimal tag.
    /// </summary>
    public static string Color2TK2dCode(Color whichColor)
    {
        // "^c" followed by one hex digit per channel in r, g, b, a order.
        string tag = "^c";
        tag += Grayscale2Hex(whichColor.r).ToString() +
                Grayscale2Hex(whichColor.g) +
                Grayscale2Hex(whichColor.b) +
                Grayscale2Hex(whichColor.a);

        return tag;
    }

    /// <summary>
    /// Grayscale int (0-255) to hexadecimal character (0-f), not very professional but does the job.
    /// </summary>
    public static char Grayscale2Hex(int value)
    {
        value = Mathf.Clamp(value, 0, 255);
        // 255 maps to 14 ('f'), and 128 maps to 7.02, which truncates to '7'.
        return hex[(int)Mathf.Clamp(GameTools.MapValueToRange(value, 0, 255, 0, 14), 0, 14)];
    }

    /// <summary>
    /// Grayscale 0-1 to a 0-F hexadecimal digit, not very professional but does the job.
    /// </summary>
    public static char Grayscale2Hex(float value)
    {
        value = Mathf.Clamp(value, 0, 1);
        // 0.5 gives 7 ('7'), and 1 gives 14 ('f').
        return hex[(int)Mathf.Clamp(value * 14, 0, 14)];
    }
    #endregion

    /// <summary>
    /// Flips the lines of the text for an RTL mechanic.
    /// </summary>
    public static void FlipLines(tk2dTextMesh textMesh, string text)
    {
        // Reverses the words, wraps the text, then reverses the words again inside each wrapped
        // line. For example, "a b c d" wrapped two words per line becomes "c d" over "a b". The
        // wrapped lines come out in reverse order while word order within each line is restored.
        string[] lines = text.Split('\n');

        for (int i = 0; i < lines.Length; i += 1)
        {
            string[] words = lines[i].Split(' ');
            System.Array.Reverse(words);
            lines[i] = string.Join(" ", words);

            // reverse the words in wrapped lines further more

            string[] wrappedLines = textMesh.FormatText(lines[i]).Split('\n');

            for (int j = 0; j < wrappedLines.Length; j += 1)
            {
                string[] wrappedLinesWords = wrappedLines[j].Split(' ');
                System.Array.Reverse(wrappedLinesWords);
                wrappedLines[j] = string.Join(" ", wrappedLinesWords).Trim();
            }
            lines[i] = string.Join("\n", wrappedLines).Trim();
        }

        textMesh.text = string.Join("\n", lines).Trim();

        // if text mesh is set to return width/height after commit, it would return NaN
        textMesh.Commit();
    }

    /// <summary>
    /// Returns the rightSide + mid + leftSide of the strings if the Arabic language is currently set.
    /// </summary>
    public static string FlipIfArabic(string leftSide, string mid, string rightSide)
    {
        string result = leftSide + mid + rightSide;
        // Only language index 1 flips the order.
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
            result = rightSide + mid + leftSide;

        return result;
    }

    /// <summary>
    /// Flips input strings if the arabic language is currently set.
    /// </summary>
    public static void FlipIfArabic(ref string leftSide, ref string rightSide)
    {
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            string temp = leftSide;
            leftSide = rightSide;
            rightSide = temp;
        }
    }

    /// <summary>
    /// Flips the given TK2D text anchor.
    /// </summary>
    public static void FlipTextAnchor(ref tk2dTextMesh textMesh)
    {
        if (textMesh)
        {
            // Centre anchors are left unchanged.
            switch (textMesh.anchor)
            {
                case TextAnchor.LowerLeft:
                    textMesh.anchor = TextAnchor.LowerRight;
                    break;

                case TextAnchor.LowerRight:
                    textMesh.anchor = TextAnchor.LowerLeft;
                    break;

                case TextAnchor.MiddleLeft:
                    textMesh.anchor = TextAnchor.MiddleRight;
                    break;

                case TextAnchor.MiddleRight:
                    textMesh.anchor = TextAnchor.MiddleLeft;
                    break;

                case TextAnchor.UpperLeft:
                    textMesh.anchor = TextAnchor.UpperRight;
                    break;

                case TextAnchor.UpperRight:
                    textMesh.anchor = TextAnchor.UpperLeft;
                    break;
            }
        }
    }

    /// <summary>
    /// A utilty class to use Catmull-Roms splines.
    /// </summary>
    public class CRSpline
    {
        #region members
        /// <summary>
        /// Holds one extra control point before the start and one after the end, so at least four
        /// points are needed.
        /// </summary>
        public Vector3[] pts;
        #endregion

        #region constructor
        public CRSpline(params Vector3[] pts)
        {
            this.pts = new Vector3[pts.Length];
            System.Array.Copy(pts, this.pts, pts.Length);
        }
        #endregion

        #region methods
        public Vector3 Interp(float t)
        {
            int numSections = pts.Length - 3;
            // t runs 0..1 across pts.Length - 3 sections. With 6 points, t 0.5 gives section 1
            // with u 0.5. The clamp makes t = 1 the end of the last section, and a t below 0 gives
            // a negative index.
            int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
            float u = t * (float)numSections - (float)currPt;

            Vector3 a = pts[currPt];
            Vector3 b = pts[currPt + 1];
            Vector3 c = pts[currPt + 2];
            Vector3 d = pts[currPt + 3];

            // Uniform Catmull-Rom: passes through b at u = 0 and through c at u = 1.
            return .5f * (
                (-a + 3f * b - 3f * c + d) * (u * u * u)
                + (2f * a - 5f * b + 4f * c - d) * (u * u)
                + (-a + c) * u
                + 2f * b
            );
        }

        public Vector3 GetTangent(float t)
        {
            // Forward difference over 0.05 of t. Near t = 1 it extrapolates the last section past
            // u = 1.
            return (Interp(t + 0.05f) - Interp(t)).normalized;
        }
        #endregion

        #region statics
        /// <summary>
        /// Use this instead of iTween.PathControlPointGenerator.
        /// </summary>
        public static Vector3[] PathControlPointGenerator(Vector3[] path)
        {
            //create and store path points:
            Vector3[] suppliedPath = path;

            //populate calculate path;
            int offset = 2;
            // The path needs at least two points. It is copied in with one slot free at each end,
            // and those end slots mirror the neighbouring point to extend the line.
            Vector3[] vector3s = new Vector3[suppliedPath.Length + offset];
            System.Array.Copy(suppliedPath, 0, vector3s, 1, suppliedPath.Length);

            //populate start and end control points:
            vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
            vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

            //is this a closed, continuous loop? yes? well then so let's make a continuous Catmull-Rom spline!
            if (vector3s[1] == vector3s[vector3s.Length - 2])
            {
                // When the first and last points coincide, the end control points wrap around. For
                // A,B,C,A the front slot becomes C and the back slot becomes B, so the loop joins
                // smoothly.
                Vector3[] tmpLoopSpline = new Vector3[vector3s.Length];
                System.Array.Copy(vector3s, tmpLoopSpline, vector3s.Length);
                tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
                tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
                vector3s = new Vector3[tmpLoopSpline.Length];
                System.Array.Copy(tmpLoopSpline, vector3s, tmpLoopSpline.Length);
            }

            return (vector3s);
        }
        #endregion
    }
}
