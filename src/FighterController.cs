/*
 * Flies a fighter forward at speed, climbs while below height 2, and bounces it off the x range
 * minx to maxx and the z range miny to maxy. When the fighter heads outward past a wall and is not
 * already turning, the side handling collisions picks a random bounce angle, broadcasts a
 * FighterTurn and starts the same turn locally. Turn sets the signed turning rate and the
 * remaining angle. DoUpdate spends that angle only on frames inside the bounds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FighterController : MonoBehaviour {

    public float speed;
    public float turningSpeed;

    public float maxBounceAngle;

    public float minx;
    public float maxx;
    public float miny;
    public float maxy;

    public float currentTurningSpeed;
    public bool positionOk;

    public float bounceAngle;

    private GameController gameController;

    // Use this for initialization
    void Start() {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update() {
        DoUpdate(Time.deltaTime);
    }

    void DoUpdate(float delta) {
        // A zero delta, as when paused, leaves the fighter untouched.
        if (delta == 0.0f) {
            return;
        }

        transform.position += transform.forward * speed * delta;

        if (transform.position.y < 2.0f) {
            transform.position += new Vector3(0, delta, 0); // maintain minimal flying height
        }

        Vector3 position = transform.position;
        Vector3 forward = transform.forward;

        positionOk = true;

        float bounceAngle;

        // A wall counts only while the fighter still heads outward, and a new turn starts only
        // when none is running.
        if (position.x > maxx && forward.x > 0) { // right wall check
            positionOk = false;
            if (currentTurningSpeed == 0) {
                bounceAngle = Random.Range(10.0f, maxBounceAngle);
                if (forward.z < 0) {
                    RequestTurn(1, bounceAngle);
                } else {
                    RequestTurn(-1, bounceAngle);
                }
            }
        } else if (position.x < minx && forward.x < 0) {
            positionOk = false;
            if (currentTurningSpeed == 0) {
                bounceAngle = Random.Range(10.0f, maxBounceAngle);
                if (forward.z > 0) {
                    RequestTurn(1, bounceAngle);
                } else {
                    RequestTurn(-1, bounceAngle);
                }
            }
        }

        // miny and maxy bound the z coordinate.
        if (position.z > maxy && forward.z > 0) { // top wall
            positionOk = false;
            if (currentTurningSpeed == 0) {
                bounceAngle = Random.Range(10.0f, maxBounceAngle);
                if (forward.x < 0) {
                    RequestTurn(-1, bounceAngle);
                } else {
                    RequestTurn(1, bounceAngle);
                }
            }
        } else if (position.z < miny && forward.z < 0) {
            positionOk = false;
            if (currentTurningSpeed == 0) {
                bounceAngle = Random.Range(10.0f, maxBounceAngle);
                if (forward.x < 0) {
                    RequestTurn(1, bounceAngle);
                } else {
                    RequestTurn(-1, bounceAngle);
                }
            }
        }

        float turnAngle = currentTurningSpeed * delta;

        // Outside the bounds the remaining angle is not spent, so the turn continues until the
        // fighter is back inside. For example, with 0.9 degrees left and a step of 1.8, the step
        // is clamped to 0.9 with its sign kept, and turning stops.
        if (positionOk) {
            if (this.bounceAngle < Mathf.Abs(turnAngle)) {
                turnAngle = this.bounceAngle * Mathf.Sign(turnAngle);
                currentTurningSpeed = 0;
                this.bounceAngle = 0;
            } else {
                this.bounceAngle -= Mathf.Abs(turnAngle);
            }
        }

        transform.Rotate(new Vector3(0.0f, turnAngle, 0.0f));
    }

    void RequestTurn(int direction, float bounceAngle) {
        if (gameController.handleCollisions) {
            FighterTurn message = new FighterTurn();
            // The cast truncates the angle, for example 27.8 to 27, and the local Turn uses the
            // same value so both sides match. Direction 1 means a positive yaw and 2 a negative
            // one.
            message.angle = (short)bounceAngle;
            message.direction = (direction < 0)? (byte)2 : (byte)1;
            message.unitName = gameObject.name;
            message.position = transform.position;
            message.effectiveTime = gameController.clock.GetNow();

            gameController.eventCore.SendEventToOthers(message);

            Turn(message.direction, (short)bounceAngle, 0);
        }
    }

    public void Turn(byte direction, short bounceAngle, float delta) {
        // Any direction other than 1 turns negatively.
        currentTurningSpeed = turningSpeed * ((direction == 1) ? 1 : -1);
        this.bounceAngle = bounceAngle;
    }
}
