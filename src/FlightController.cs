/*
 * Drives a Rigidbody flyer from two motor flags that are set by screen touches. Each physics step
 * applies a constant downward acceleration. Once Ready has been called, both motors together give
 * straight upward thrust, and one motor alone gives diagonal thrust plus a roll torque; speed and
 * roll angle are then clamped and the motor sound is updated. InitFlightController must supply the
 * tuning values, since every speed defaults to zero. Stop clears readiness and silences particles
 * and audio, while Freeze and UnFreeze switch the body between kinematic and simulated.
 */
using UnityEngine;

public class FlightController : MonoBehaviour
{
    /// <summary>
    /// Gates thrust, clamping and sound in FixedUpdate; the downward pull is applied whether or not
    /// this is set.
    /// </summary>
    public bool ready;
    float downSpeed;
    float leftSpeed;
    float rightSpeed;
    float upSpeed;
    float turnSpeed;
    float turnAmount;
    /// <summary>
    /// Upper bound on the Rigidbody's speed in any direction, enforced after thrust on each physics
    /// step.
    /// </summary>
    public float maxVelocity = .6f;

    public bool leftMotorTurnedOn { get; private set; }
    public bool rightMotorTurnedOn { get; private set; }
    public ParticleSystem leftParticles;
    public ParticleSystem rightParticles;
    public ParticleSystem upParticles;
        
    public void Start()
    {
        leftMotorTurnedOn = false;
        rightMotorTurnedOn = false;
    }

    public void FixedUpdate()
    {
        // goDown runs before the ready check, so the body keeps sinking even while input is
        // ignored.
        goDown();
        if (ready)
        {
            // With both motors on, only the straight upward push is used, so no diagonal thrust or
            // roll torque is added that step.
            if (leftMotorTurnedOn && rightMotorTurnedOn)
            {
                goUp();
            }
            else {
                if (leftMotorTurnedOn)
                {
                    goLeft();
                }
                else if (leftParticles && leftParticles.isPlaying)
                {
                    leftParticles.Stop();
                }
                if (rightMotorTurnedOn)
                {
                    goRight();
                }
                else if (rightParticles && rightParticles.isPlaying)
                {
                    rightParticles.Stop();
                }
            }

            // Excess speed is rescaled rather than zeroed: at speed 0.9 with maxVelocity 0.6, the
            // velocity keeps its direction and drops to magnitude 0.6.
            float speed = this.GetComponent<Rigidbody>().velocity.magnitude;
            if(speed > maxVelocity)
            {
                this.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity.normalized * maxVelocity;
            }

			// Rotation Clamp
			if (this.transform.rotation.eulerAngles.z < 180)
			{
				// Euler z lies in 0 to 360, so below 180 is a roll one way and above 180 the
				// other; with turnAmount 30, a z of 45 is pulled back to 30 and a z of 300 to 330,
				// while a z of exactly 180 matches neither branch.
				if (this.transform.rotation.eulerAngles.z > turnAmount)
				{
					Vector3 aux = this.transform.rotation.eulerAngles;
					aux.z = turnAmount;
					this.transform.rotation = Quaternion.Euler(aux);
				}
			}
			else if (this.transform.rotation.eulerAngles.z > 180)
			{
				if (this.transform.rotation.eulerAngles.z < 360-turnAmount)
				{
					Vector3 aux = this.transform.rotation.eulerAngles;
					aux.z = 360-turnAmount;
					this.transform.rotation = Quaternion.Euler(aux);
				}
			}
			// End Rotation Clamp

            FlightSoundFX();
        }
    }

    /// <summary>
    /// The isPlaying check keeps the looping clip from restarting every physics step; this is only
    /// reached while ready, so Stop handles silencing otherwise.
    /// </summary>
    public void FlightSoundFX()
    {
        AudioSource audio = this.GetComponent<AudioSource>();

        if(audio)
        {
            if(leftMotorTurnedOn || rightMotorTurnedOn)
            {
                if (!audio.isPlaying)
                {
                    audio.Play();
                }
            }
            else
            {
                audio.Stop();
            }
        }
    }

    public void Ready()
    {
        ready = true;
    }

    /// <summary>
    /// Leaves the motor flags as they are and only blocks their effect by clearing ready.
    /// </summary>
    public void Stop()
    {
        ready = false;
        if (leftParticles && leftParticles.isPlaying)
        {
            leftParticles.Stop();
        }
        if (rightParticles && rightParticles.isPlaying)
        {
            rightParticles.Stop();
        }
        AudioSource audio = this.GetComponent<AudioSource>();
        if (audio && audio.isPlaying)
        {
            audio.Stop();
        }
    }

    void goUp()
    {
        Rigidbody rigidBody = this.GetComponent<Rigidbody>() as Rigidbody;
        // VelocityChange adds upSpeed straight to the velocity each physics step, ignoring mass,
        // so climb speed builds until the maxVelocity clamp.
        rigidBody.AddForce(this.transform.up * upSpeed, ForceMode.VelocityChange);

        if (leftParticles && !leftParticles.isPlaying)
        {
            leftParticles.Play();
        }
        if (rightParticles && !rightParticles.isPlaying)
        {
            rightParticles.Play();
        }
    }

    void goDown()
    {
        Rigidbody rigidBody = this.GetComponent<Rigidbody>() as Rigidbody;
        // Acceleration mode ignores mass and acts along world down rather than the body's own
        // down, like extra gravity.
        rigidBody.AddForce(Vector3.down * downSpeed, ForceMode.Acceleration);
    }

    void goRight()
    {
        Rigidbody rigidBody = this.GetComponent<Rigidbody>() as Rigidbody;
        // The thrust points halfway between the body's up and right axes and is normalised so
        // rightSpeed is its full magnitude; the positive z torque rolls the body, which the
        // rotation clamp later bounds.
        rigidBody.AddForce(Vector3.Normalize(this.transform.up + this.transform.right) * rightSpeed, ForceMode.VelocityChange);
        rigidBody.AddTorque(new Vector3(0, 0, turnSpeed));

        if (rightParticles && !rightParticles.isPlaying)
        {
            rightParticles.Play();
        }
    }

    void goLeft()
    {
        Rigidbody rigidBody = this.GetComponent<Rigidbody>() as Rigidbody;
        rigidBody.AddForce(Vector3.Normalize(this.transform.up - this.transform.right) * leftSpeed, ForceMode.VelocityChange);
        rigidBody.AddTorque(new Vector3(0, 0, -turnSpeed));

        if (leftParticles && !leftParticles.isPlaying)
        {
            leftParticles.Play();
        }
    }

    /// <summary>
    /// Until this is called every value is zero, so there is no thrust or sinking, and the rotation
    /// clamp flattens any roll to z 0.
    /// </summary>
    public void InitFlightController(float downSpeed, float leftSpeed, float rightSpeed, float upSpeed, float turnSpeed, float turnAmount)
    {
        this.downSpeed = downSpeed;
        this.leftSpeed = leftSpeed;
        this.rightSpeed = rightSpeed;
        this.upSpeed = upSpeed;
        this.turnSpeed = turnSpeed;
        this.turnAmount = turnAmount;
    }

    /// <summary>
    /// Each screen side drives the opposite motor: a right-side touch turns on the left motor,
    /// whose goLeft thrust points up and to the left.
    /// </summary>
    public void RightScreenTouched()
    {
        leftMotorTurnedOn = true;
    }

    public void LeftScreenTouched()
    {
        rightMotorTurnedOn = true;
    }

    public void RightScreenReleased()
    {
        leftMotorTurnedOn = false;
    }

    public void LeftScreenReleased()
    {
        rightMotorTurnedOn = false;
    }

    /// <summary>
    /// Velocity is zeroed before the switch to kinematic, so after UnFreeze the body restarts from
    /// rest; WakeUp there makes physics resume it at once.
    /// </summary>
    public void Freeze()
    {
        this.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
    }
    public void UnFreeze()
    {
        this.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        this.gameObject.GetComponent<Rigidbody>().WakeUp();
    }
}
