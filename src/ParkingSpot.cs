/*
 * A parking spot entity. Awake places its front and back lines and hides the animated marker.
 * Create registers the spot in the world's active list and kills it at once if the road can't hold
 * it; Kill unregisters it and destroys any tutorial object. On each Loop during play, if a normal
 * spot is passed by the player while driving and not parked, it plays the miss sound, reveals the
 * marker and ends the level as a loss. Setting passed then keeps this from firing again.
 */
using UnityEngine;

public class ParkingSpot : GameEntity
{
    public enum Type
    {
        Normal,
        Illegal
    }

    public GameObject parkingLines;
    public GameObject parkingLineFront;
    public GameObject parkingLineBack;

    public Type type;
    public bool parked;
    public Animator anim;

    internal Transform tutorialObject;

    internal bool passed;

    public override void Awake()
    {
        if (parkingLineBack)
        {
            // The lines sit half a spot length either side of the origin, so a size of 6 puts the
            // back line at local z -3 and the front line at z 3.
            parkingLineBack.transform.localPosition = new Vector3(0, 0, -Var.parkingSpotSize / 2);
        }

        if (parkingLineFront)
        {
            parkingLineFront.transform.localPosition = new Vector3(0, 0, Var.parkingSpotSize / 2);
        }

        base.Awake();

        anim.gameObject.SetActive(false);
    }

    public override void Create()
    {
        base.Create();

        // Cleared on every Create so the miss check in Loop can fire again for this instance.
        passed = false;

        The.world.activeParkingSpots.Add(this);

        if (!WorldChunk.CanExistOnRoad(transform))
        {
            Kill();
        }
    }

    public override void Kill()
    {
        The.world.activeParkingSpots.Remove(this);

        if (tutorialObject)
        {
            Destroy(tutorialObject.gameObject);
        }

        base.Kill();
    }

    public override void Loop()
    {
        base.Loop();

        // The miss check below runs only while the entity is in its created state.
        if (!created) return;

        if (!passed && !parked && GameLogic.gameState == GameState.InGame)
        {
            if (type == Type.Normal && The.player)
            {
                // The player counts as past the spot once its z exceeds the spot's origin, for
                // example z 50.1 against a spot at z 50.
                if (The.player.transform.position.z > transform.position.z)
                {
                    if (The.player.state == Vehicle.State.Driving)
                    {
                        Audio.PlayClip(The.resources.sounds.missParking, 1);
                        Appear();

                        if (GameLogic.gameState == GameState.InGame || GameLogic.gameState == GameState.Won)
                        {
                            SayKit.trackLevelFailed(Var.currentLevel, (int)Var.score);
                            The.gameLogic.GameOver(LoseType.DidntPark, GameOverType.Lose, true);
                        }
                        passed = true;
                    }
                }
            }
        }
    }

    public void SwitchType(Type newType)
    {
        type = newType;
    }

    public void Appear()
    {
        anim.gameObject.SetActive(true);
    }
}
