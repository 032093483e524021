/*
 * Simulates a four-wheeled vehicle on a Rigidbody, using raycast suspension and keyboard driving.
 * Start spawns four wheel visuals from one prefab. Each FixedUpdate then applies gravity by hand
 * and casts a ray down from each wheel anchor. It pushes the body up at compressed wheels and
 * turns the arrow keys and space into wheelSpeed and spinSpeed. When any wheel touches ground it
 * applies one combined friction velocity at an averaged contact point. Suspension and friction go
 * through ApplyPointVelocity, which changes velocity and angular velocity directly, and
 * GetFriction turns slip speed into a factor from a lookup table.
 */
using UnityEngine;

[System.Serializable]
public class KarScriptBackup : MonoBehaviour {
    public Color colour1;
    public Color colour2;
    public Transform wheel;
    public Transform[] wheels;
    public Vector3[] localPositions;
    public float[] frictionLookup;
    public float inverseMoment;
    public float gravityForce;
    public float inverseFrictionScale;
    public float accelerateFactor;
    public float maxWheelSpeed;
    public float minWheelSpeed;
    public float wheelDrag;
    public float maxSpinSpeed;
    public float turnRate;

    public Vector3[] hitPositions;
    public Vector3[] generalVectors;
    public RaycastHit[] rayCastHitInfo;
    public float[] wheelLengths;
    public float wheelLength;
    public float dampingPressureOffset;
    public float dampingPressureStrength;
    public float dampingCurve;
    public float suspensionPressureStrength;
    public float suspensionCurve;
    public float minPressureFactor;
    public float maxPressureFactor;

    public Vector3 sharedNormal;
    public Vector3 sharedContact;
    public Vector3 sharedContactVel;
    public float numGroundContacts;
    public float averageWheelLength;

    public float wheelSpeed;
    public float spinSpeed;
    public float friction;

    public KarScriptBackup() {
    }
    
    public void Start() {
        // A centre of mass at the body origin coincides with rigidbody.position, the point
        // ApplyPointVelocity measures torque arms from.
        rigidbody.centerOfMass = Vector3.zero;

        rayCastHitInfo = new RaycastHit[4];

        // Clones the single wheel prefab four times. wheels, localPositions, hitPositions,
        // generalVectors and wheelLengths each need at least four slots.
        for(var i = 0; i < 4; i++) {
            wheels[i] = (Transform)Object.Instantiate(wheel,transform.position,transform.rotation);
            wheels[i].transform.parent = transform;
            wheels[i].localPosition = localPositions[i];
        }

        // Wheels 0 and 1 both take wheel 1's yaw plus 180 degrees, so they face the opposite way
        // from wheels 2 and 3.
        float tempFloat = wheels[1].transform.localEulerAngles.y + 180;
        wheels[1].transform.localEulerAngles = new Vector3(wheels[1].transform.localEulerAngles.x, tempFloat, wheels[1].transform.localEulerAngles.z);
        wheels[0].transform.localEulerAngles = new Vector3(wheels[0].transform.localEulerAngles.x, tempFloat, wheels[0].transform.localEulerAngles.z);
    }
    
    public void Update() {
    }

    public void FixedUpdate() {
        // A fixed velocity change per physics step, not scaled by the time step.
        var velocity = rigidbody.velocity.y - gravityForce;
        var temp = rigidbody.velocity;
        temp.y = velocity;
        rigidbody.velocity = temp;

        Vector3 up = transform.up;
        Vector3 down = -up;

        sharedNormal = new Vector3(0, 0, 0);
        numGroundContacts = 0;
        averageWheelLength = 0;

        for(var i = 0; i < 4; i++) {
            hitPositions[i] = transform.TransformPoint(localPositions[i]);
            // The ray follows the body's own down axis, so the suspension tilts with the kar, and
            // it reaches at most wheelLength.
            if(Physics.Raycast(hitPositions[i], down, out rayCastHitInfo[i], wheelLength)) {
                Debug.DrawLine(hitPositions[i], rayCastHitInfo[i].point, Color.green);
                hitPositions[i] = rayCastHitInfo[i].point;
                sharedNormal += rayCastHitInfo[i].normal;
                averageWheelLength += rayCastHitInfo[i].distance;
                generalVectors[i] = rigidbody.GetPointVelocity(hitPositions[i]);
                // Compression runs from 0 at full extension to 1 at the anchor. With wheelLength 1
                // and a hit 0.25 away, it is 0.75.
                wheelLengths[i] = 1f - rayCastHitInfo[i].distance / wheelLength;

                ++numGroundContacts;
            }
            else {
                Debug.DrawLine(hitPositions[i], hitPositions[i] + down * wheelLength, Color.red);
                // Airborne wheels get zero velocity and compression 0, which the suspension loop
                // treats as no contact.
                generalVectors[i] = new Vector3(0, 0, 0);
                wheelLengths[i] = 0;
            }
        }

        float pressure = 0f;

        // A hit at exactly wheelLength also gives compression 0 and is skipped here.
        for(var i = 0; i < 4; i++) if(wheelLengths[i] != 0) {
            // Damping comes from the contact speed along the body's down axis, clamped to the min
            // and max factors, and is then scaled by compression raised to suspensionCurve. If the
            // damping term is negative and dampingCurve is not whole, Mathf.Pow returns NaN and
            // the > 0 test skips the wheel.
            pressure = Mathf.Clamp(Vector3.Dot(generalVectors[i], down) + dampingPressureOffset,
                minPressureFactor, maxPressureFactor);
            pressure *= dampingPressureStrength;
            pressure = Mathf.Pow(pressure, dampingCurve);
            pressure *= Mathf.Pow(wheelLengths[i],suspensionCurve) * suspensionPressureStrength;

            if(pressure > 0)
                ApplyPointVelocity(rigidbody, hitPositions[i], up * pressure);
        }

        for(var i = 0; i < 4; i++) {
            // Compression 0 puts a wheel 0.75 below its anchor, and compression 1 puts it 0.25
            // above.
            wheels[i].localPosition = localPositions[i] +
                new Vector3(0, -(1 - wheelLengths[i]) + 0.25f, 0);
        }

        // && binds tighter than ||, so the test means space, or up and down held together; either
        // one zeroes wheelSpeed.
        if(Input.GetKey("space") || Input.GetKey("up") && Input.GetKey("down"))
            wheelSpeed = 0;
        else if(Input.GetKey("up")) {
            wheelSpeed = Mathf.Min(wheelSpeed + accelerateFactor, maxWheelSpeed);
        }
        else if(Input.GetKey("down")) {
            wheelSpeed = Mathf.Max(wheelSpeed - accelerateFactor, minWheelSpeed);
        }
        else if(numGroundContacts == 0) {
            if(wheelSpeed > 0)
                wheelSpeed = Mathf.Max(wheelSpeed - wheelDrag, 0);
            else
                wheelSpeed = Mathf.Min(wheelSpeed + wheelDrag, 0);
        }

        // If left and right are both held, this test fails and the right branch wins. If neither
        // is held, spin stops at once.
        if(Input.GetKey("left") && !Input.GetKey("right")) {
            spinSpeed = Mathf.Max(spinSpeed - turnRate, -maxSpinSpeed);
        }
        else if(Input.GetKey("right")) {
            spinSpeed = Mathf.Min(spinSpeed + turnRate, maxSpinSpeed);
        } else {
            spinSpeed = 0;
        }
        
        if(numGroundContacts > 0) {
            // The summed hit normals are discarded and world up is used instead.
            sharedNormal = new Vector3(0, 1, 0);
            // After this division averageWheelLength is the mean hit distance, so sharedContact
            // lies that far below the body origin along its down axis.
            averageWheelLength /= numGroundContacts;
            sharedContact = rigidbody.position + down * averageWheelLength;
            sharedContactVel = rigidbody.GetPointVelocity(sharedContact);
            sharedContactVel -= sharedNormal * Vector3.Dot(sharedNormal, sharedContactVel);

            // With no throttle key, wheelSpeed is set to the contact's forward speed: the local
            // right and local up parts are removed, then the rest is projected on forward.
            // Coasting therefore leaves no forward slip.
            if(!Input.GetKey("up") && !Input.GetKey("down") && !Input.GetKey("space")) {
                generalVectors[1] = transform.TransformDirection(new Vector3(1, 0, 0));
                generalVectors[0] = sharedContactVel - generalVectors[1] * Vector3.Dot(generalVectors[1], sharedContactVel);
                generalVectors[0] = generalVectors[0] - up * Vector3.Dot(generalVectors[0], up);

                wheelSpeed = Vector3.Dot(transform.TransformDirection(new Vector3(0, 0, 1)), generalVectors[0]);
            }

            generalVectors[0] = transform.TransformDirection(new Vector3(0, 0, 1));
            generalVectors[0] = generalVectors[0] - sharedNormal * Vector3.Dot(generalVectors[0], sharedNormal);

            // The ground speed along flattened forward is taken before normalizing, so it shrinks
            // on slopes. Half of it plus half of wheelSpeed gives averageSpeed, and the steering
            // below scales with it.
            float averageSpeed = Vector3.Dot(generalVectors[0], sharedContactVel) * 0.5f;
            generalVectors[0].Normalize();
            generalVectors[0] = generalVectors[0] * wheelSpeed;
            averageSpeed += wheelSpeed * 0.5f;

            // What remains is slip, the part of the contact velocity the wheels are not driving.
            sharedContactVel -= generalVectors[0];

            // Friction scales with the share of grounded wheels, so two contacts halve it.
            friction = GetFriction(sharedContactVel.magnitude) *
                (numGroundContacts * 0.25f);
            
            ApplyPointVelocity(rigidbody, sharedContact, sharedContactVel * -friction);
            
            // Yaw rate moves toward spinSpeed * averageSpeed by the fraction friction, so the kar
            // only turns while moving. With spinSpeed 0.5, averageSpeed 10, friction 0.2 and yaw
            // 0, yaw rises by 1 this step.
            rigidbody.angularVelocity -= new Vector3(0,
                (rigidbody.angularVelocity.y - spinSpeed * averageSpeed) * friction, 0);
        }
    }

    public void OnGUI() {
        // Shows the latest friction and spinSpeed values in the top-left corner.
        GUI.Label(new Rect(5,5,100,20),"" + friction);
        GUI.Label(new Rect(5,25,100,20),"" + spinSpeed);
    }

    public void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity) {
        ApplyPointVelocity(rigidbody, position, velocity, inverseMoment);
    }

    /// <summary>
    /// The rigidbody parameter hides the inherited property here. The change is split by
    /// effectiveness = |v| / (|Δω|·|arm| + |v|). For |v| 2 on a perpendicular arm of length 1 with
    /// inverseMoment 1, |Δω| is 2 and effectiveness is 0.5, so each motion gains half. A push
    /// through the centre gets effectiveness 1.
    /// </summary>
    public void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity, float inverseMoment) {
        Vector3 torqueArm = position - rigidbody.position;
        Vector3 addAngularVelocity = Vector3.Cross(torqueArm, velocity) * inverseMoment;

        float dotProd = addAngularVelocity.magnitude * torqueArm.magnitude + velocity.magnitude;
        float effectiveness = velocity.magnitude;
        // dotProd is zero only when velocity is zero, so the fallback of 1 adds nothing.
        if(dotProd != 0)
            effectiveness /= dotProd;
        else
            effectiveness = 1f;

        rigidbody.velocity  += velocity * effectiveness;
        rigidbody.angularVelocity  += addAngularVelocity * effectiveness;
    }

    /// <summary>
    /// Linear interpolation in frictionLookup, which needs at least six entries. With
    /// inverseFrictionScale 0.5 and diff 5, the scaled value is 2.5: index 2 and weight 0.5, giving
    /// the mean of entries 2 and 3. Scaled values of 5 or more use entry 5.
    /// </summary>
    public float GetFriction(float diff) {
        float obj = 0;

        diff *= inverseFrictionScale;
        int index = Mathf.FloorToInt(diff);
        diff -= index;

        if(index >= 5)
            obj = frictionLookup[5];
        else
            obj = frictionLookup[index] * (1 - diff) + frictionLookup[index + 1] * diff;

        return obj;
    }
}
