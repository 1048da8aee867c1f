using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MoveTests
{
    [Fact]
    public void StickTurnsThePlayerAndMovesItInWorldAxes()
    {
        Host.NewWorld();
        var movement = new GameObject("Player", typeof(PlayerMovement)).GetComponent<PlayerMovement>();
        movement.moveSpeed = 4;
        movement.turnSpeed = 0.2f;

        movement.OnMove(new InputAction.CallbackContext(true, new Vector2(1, 0)));
        Host.Step(1f / 60);
        Assert.Equal(18, movement.transform.eulerAngles.y, 1);
        for (int i = 1; i < 60; i++)
        {
            Host.Step(1f / 60);
        }

        Assert.Equal(4, movement.transform.position.x, 2);
        Assert.Equal(0, movement.transform.position.z, 2);
        Assert.Equal(90, movement.transform.eulerAngles.y, 1);
    }
}
