/*
 * Once at Start, spreads the listed transforms on a local arc of radius Distance, Angle degrees
 * apart about z, centred on up.
 */
using UnityEngine;

public class ObjectArrangeRadial : MonoBehaviour {
    public Transform[] ObjectsToArrange;
    public float Distance = 1.0f;
    public float Angle = 5.0f;

    void Start() {
        ArrangeObjects();
    }

    bool IsOdd(int value) {
        return (value % 2) != 0;
    }

    void ArrangeObjects() {
        // Integer halving plus the even-count half step centres the fan: four at 5 degrees give
        // -7.5, -2.5, 2.5, 7.5; three give -5, 0, 5.
        float rot = ObjectsToArrange.Length > 1 ? -(ObjectsToArrange.Length / 2) * Angle : 0;
        if ( !IsOdd(ObjectsToArrange.Length) ) {
            rot += Angle * 0.5f;
        }
        foreach( Transform t in ObjectsToArrange ) {
            t.rotation = Quaternion.identity;
            Quaternion q = Quaternion.Euler(0, 0, rot);
            Vector3 vDirection = q * Vector3.up;
            Vector3 vPos = vDirection * Distance;
            // Only x and y move; each object keeps its own z.
            t.localPosition = new Vector3(vPos.x, vPos.y, t.localPosition.z);
            t.localRotation = q;
            rot += Angle;
        }
    }

    void Update() {
		
    }
}
