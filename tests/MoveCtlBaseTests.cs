/*
 * These tests drive MoveCtlBase on the engine lifecycle: Build creates the model, Frame runs its
 * Start, which sets its speed for the land scene, and Run advances time so the tween moves it.
 * MoveToTarget turns the model to the point, moves it there and calls back on arrival, and
 * StopMove ends the move without calling back.
 */
using UnityEngine;
using Xunit;

namespace ArCards.Tests
{
    public class MoveCtlBaseTests : EngineTest
    {
        // A model on the lifecycle: Start sets its speed, a move turns it, tweens it there and calls back.
        [Fact]
        public void MovesModelToPointAndCallsBackOnArrival()
        {
            // Set before Build because Start reads the scene type for the speed.
            Main.sceneType = SceneType.land;
            MoveCtlBase move = null;
            Engine.Build(() => move = new GameObject("model").AddComponent<MoveCtlBase>());
            Engine.Frame();
            bool arrived = false;

            move.MoveToTarget(new Vector3(0.2f, 0, 0), () => arrived = true);
            Assert.True(move.IsMoving);
            // A target along +x turns the model to a yaw of 90 degrees.
            Assert.Equal(90f, move.transform.eulerAngles.y, 1);
            Engine.Run(0.5f);
            Assert.False(arrived);
            // At 0.5 s the model has not arrived; by 1.1 s it has, with the callback run.
            Engine.Run(0.6f);

            Assert.True(arrived);
            Assert.False(move.IsMoving);
            Assert.Equal(0.2f, move.transform.position.x, 3);
        }

        [Fact]
        public void StopMoveDropsTheCallback()
        {
            Main.sceneType = SceneType.land;
            MoveCtlBase move = null;
            Engine.Build(() => move = new GameObject("model").AddComponent<MoveCtlBase>());
            Engine.Frame();
            bool arrived = false;
            move.MoveToTarget(new Vector3(0, 0, 0.2f), () => arrived = true);
            Engine.Run(0.5f);

            // Stopping halfway leaves z between 0.05 and 0.15, and two more seconds neither move
            // the model nor call back.
            move.StopMove();
            Engine.Run(2);

            Assert.False(arrived);
            Assert.False(move.IsMoving);
            Assert.InRange(move.transform.position.z, 0.05f, 0.15f);
        }
    }
}
