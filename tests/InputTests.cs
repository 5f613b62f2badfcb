/*
 * Checks the example's input layer: the back key, controller triggers, menu buttons, touchpads,
 * head and hand tracking, and the gaze reticle that dwells on a collider before sending it a
 * pointer click. Inputs are built directly on their data objects, with private fields filled by
 * Host.Set. Host.SetAxis, Host.PressKey and Host.SetNodePose feed them before OnUpdate is called
 * or frames are stepped. Reticle tests instead run a full Player and look at targets placed in
 * front of it.
 */
using System;
using LannoLor.Application.Input;
using LannoLor.Application.Input.ControllerInputs;
using LannoLor.Application.Input.Data;
using LannoLor.Application.Input.KeyCodeInputs;
using LannoLor.Application.Input.ReticleSystem;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.VR;
using Xunit;

namespace LannoLor.Tests
{
    public class InputTests
    {
        [Fact]
        public void TheBackKeyIsPressedOncePerPress()
        {
            var player = new Player();
            player.Run(1);
            var presses = 0;
            player.App.InputManager.GetInput<BackKeyInput>().Pressed += () => presses++;

            // Two Escape presses a second apart count as two, and the back key warns when no
            // joystick is found.
            Host.PressKey(KeyCode.Escape);
            Host.Run(1f);
            Host.PressKey(KeyCode.Escape);
            Host.Frame(0.1f);

            Assert.Equal(2, presses);
            Assert.Contains("Joystick not found, LannoLor.Application.Input.KeyCodeInputs.BackKeyInput might not work as expected.", player.Warnings);

            // A BackKeyInput whose data leaves the key unset logs one error on update.
            var unset = new BackKeyInput(new KeyCodeInputData());
            unset.Pressed += () => presses++;
            unset.OnUpdate();
            Assert.Equal(new[] { "Key can't be set to none." }, player.Errors);
        }

        [Fact]
        public void TriggersReportFullTravelAndTheirValue()
        {
            new Player(false);
            // The trigger reads axis "TriggerA", which is set into a private field of its data.
            var trigger = new TriggerA(Data(new TriggerInputData(), "unityInputPressIdentifier", "TriggerA"));
            var pressed = string.Empty;
            var values = string.Empty;
            trigger.Pressed += down => pressed += down + " ";
            trigger.TriggerUpdated += value => values += value + " ";

            // Each value is read twice, so an unchanged value must not raise a second event.
            foreach (var axis in new[] { 0.555f, 0.559f, 1f, 0.5f })
            {
                Host.SetAxis("TriggerA", axis);
                trigger.OnUpdate();
                trigger.OnUpdate();
            }

            // Only full travel at 1 reports a press, and 0.5 reports the release. 0.559 is
            // reported as 0.55 rather than 0.56, the same as 0.555, so it raises no new value.
            Assert.Equal("True False ", pressed);
            Assert.Equal("0.55 1 0.5 ", values);
        }

        [Fact]
        public void MenuButtonsReportPressAndRelease()
        {
            new Player(false);
            var button = new MenuButtonInputB(Data(new ButtonInputData(), "unityInputPressIdentifier", "Menu"));
            var pressed = string.Empty;
            button.Pressed += down => pressed += down + " ";

            // 0.5 does not press, the first 1 presses, the repeated 1 adds nothing and 0 releases.
            foreach (var axis in new[] { 0.5f, 1f, 1f, 0f })
            {
                Host.SetAxis("Menu", axis);
                button.OnUpdate();
            }

            Assert.Equal("True False ", pressed);
        }

        [Fact]
        public void TouchpadsReportPressAndTouchWithThePositionAndNeedTheirJoystick()
        {
            new Player(false);
            var data = Data(new JoystickInputData(), "joystickName", "Pad");
            Data(data, "unityInputPressIdentifier", "Press");
            Data(data, "unityInputTouchIdentifier", "Touch");
            Data(data, "unityPressedInputXIdentifier", "X");
            Data(data, "unityPressedInputYIdentifier", "Y");
            // While no joystick named "Pad" is present, building TouchpadA throws an
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new TouchpadA(data));

            Host.SetJoystickNames("Pad");
            var touchpad = new TouchpadB(data);
            var log = string.Empty;
            touchpad.PressedTracking += (position, down) => log += "press " + down + position + " ";
            touchpad.TouchedTracking += (position, down) => log += "touch " + down + position + " ";
            Host.SetAxis("X", 0.5f);
            Host.SetAxis("Y", -0.5f);
            // With only X and Y set, nothing is reported. Touch and press together report press,
            // then touch, with the position. Releasing press reports only press False while touch
            // stays held.
            touchpad.OnUpdate();
            Host.SetAxis("Touch", 1f);
            Host.SetAxis("Press", 1f);
            touchpad.OnUpdate();
            Host.SetAxis("Press", 0f);
            touchpad.OnUpdate();

            Assert.Equal("press True(0.5, -0.5) touch True(0.5, -0.5) press False(0.5, -0.5) ", log);
        }

        [Fact]
        public void MovementTrackingReportsMovesPastItsMinimumsAndRecenters()
        {
            var player = new Player();
            player.Run(1);
            var tracking = player.App.InputManager.MovementTracking;
            var log = string.Empty;
            Action<Vector3> onPosition = position => log += "moved" + position + " ";
            Action<Quaternion> onRotation = rotation => log += "turned" + rotation + " ";
            tracking.HeadPositionUpdate += onPosition;
            tracking.HeadRotationUpdate += onRotation;
            tracking.RightControllerPositionUpdate += position => log += "hand" + position + " ";

            // The first frame reports the head's move and turn and the hand's move. The head's
            // second change of 0.0005 units and 0.001 degrees stays under the minimums and reports
            // nothing. After unsubscribing, the large move is not logged.
            Host.SetNodePose(VRNode.Head, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 90f, 0f));
            Host.SetNodePose(VRNode.RightHand, new Vector3(0.5f, 0f, 0f), Quaternion.identity);
            Host.Frame(0.1f);
            Host.SetNodePose(VRNode.Head, new Vector3(0f, 1.0005f, 0f), Quaternion.Euler(0f, 90.001f, 0f));
            Host.Frame(0.1f);
            tracking.HeadPositionUpdate -= onPosition;
            tracking.HeadRotationUpdate -= onRotation;
            Host.SetNodePose(VRNode.Head, new Vector3(0f, 2f, 0f), Quaternion.Euler(0f, 45f, 0f));
            Host.Frame(0.1f);

            // The hand appears once because its pose never changes again.
            Assert.Equal("moved(0.0, 1.0, 0.0) turned(0.0, 90.0, 0.0) hand(0.5, 0.0, 0.0) ", log);
            Assert.Empty(player.Errors);

            log = string.Empty;
            tracking.HeadRotationUpdate += onRotation;
            // Recentering makes the next frame report a head rotation logged as (0.0, 0.0, 0.0).
            tracking.RecenterHmd();
            Host.Frame(0.1f);
            Assert.Contains("turned(0.0, 0.0, 0.0) ", log);
        }

        [Fact]
        public void TheGazeDwellsThenClicksAndItsFillRunsDownWhenLookingAway()
        {
            var player = new Player();
            player.Run(10);
            // SlowClicker asks for a 1 s dwell.
            var target = Target<SlowClicker>("Slow", new Vector3(-1f, 0f, 3f));
            var image = Host.Get<Image>(player.Level.Reticle, "imageComponent");

            // Half the dwell gives Dwell state, a fill near 0.5 and no click; one more second
            // gives one click.
            player.Look("Slow");
            player.Run(0.5f);
            Assert.Equal(Reticle.State.Dwell, player.Level.Reticle.CurrentState);
            Assert.InRange(image.fillAmount, 0.4f, 0.6f);
            Assert.Equal(0, target.Clicks);
            player.Run(1f);
            Assert.Equal(1, target.Clicks);

            // Turning away sets Idle at once, but the fill runs down over time. It is still
            // between 0.4 and 0.6 after 0.25 s and reaches 0 after another 0.3 s.
            Host.SetNodePose(VRNode.Head, Vector3.zero, Quaternion.Euler(0f, 180f, 0f));
            player.Run(0.25f);
            Assert.Equal(Reticle.State.Idle, player.Level.Reticle.CurrentState);
            Assert.InRange(image.fillAmount, 0.4f, 0.6f);
            player.Run(0.3f);
            Assert.Equal(0f, image.fillAmount);

            // With decayRate 0 the fill drops to 0 in a single frame when looking away. A 0.3 s
            // dwell is too short to click.
            Host.Set(player.Level.Reticle, "decayRate", 0f);
            player.Look("Slow");
            player.Run(0.3f);
            Host.SetNodePose(VRNode.Head, Vector3.zero, Quaternion.Euler(0f, 180f, 0f));
            Host.Frame(1f / 60f);
            Assert.Equal(0f, image.fillAmount);
            Assert.Equal(1, target.Clicks);
        }

        [Fact]
        public void AnAutoTriggerClicksAgainWhileTheGazeStays()
        {
            var player = new Player();
            player.Run(10);
            var target = Target<RepeatingClicker>("Repeating", new Vector3(-1f, 0f, 3f));

            player.Look("Repeating");
            // A ResetDelay of 0.5 lets the staying gaze click twice within 1.7 s.
            player.Run(1.7f);

            Assert.Equal(2, target.Clicks);

            // A collider without a click handler gives no dwell: the reticle stays Idle with an
            // empty fill.
            new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(-1f, 1.5f, 3f);
            player.Look("Wall");
            player.Run(1.5f);
            Assert.Equal(Reticle.State.Idle, player.Level.Reticle.CurrentState);
            Assert.Equal(0f, Host.Get<Image>(player.Level.Reticle, "imageComponent").fillAmount);
        }

        [Fact]
        public void EachNewTargetDwellsFromTheStart()
        {
            var player = new Player();
            player.Run(10);
            var first = Target<Clicker>("First", new Vector3(-1f, 0f, 3f));
            var second = Target<Clicker>("Second", new Vector3(-1f, 1.5f, 3f));

            // 0.3 s on each target clicks neither, so switching restarts the dwell; 0.3 s more
            // clicks the second.
            player.Look("First");
            player.Run(0.3f);
            player.Look("Second");
            player.Run(0.3f);
            Assert.Equal(0, first.Clicks + second.Clicks);
            player.Run(0.3f);
            Assert.Equal(1, second.Clicks);
        }

        [Fact]
        public void NothingBeyondTheRaycastDistanceOrWithoutFocusIsATarget()
        {
            var player = new Player();
            player.Run(10);
            var far = Target<Clicker>("Far", new Vector3(0f, 0f, 600f));
            var near = Target<Clicker>("Near", new Vector3(-1f, 0f, 3f));

            // A target 600 units away never becomes the reticle's target.
            player.Look("Far");
            player.Run(1f);
            Assert.Null(player.Level.Reticle.Target);

            // While paused, no click reaches the near target.
            Host.Pause(true);
            player.Look("Near");
            player.Run(1f);
            Assert.Equal(0, far.Clicks + near.Clicks);

            // After Host.SetApplication with its last argument true, the same pause no longer
            // stops the gaze, and the near target gets its click.
            Host.SetApplication("DefaultCompany", "LannoLor", true);
            Host.Pause(true);
            player.Run(1f);
            Assert.Equal(1, near.Clicks);
        }

        /// <summary>
        /// Sets a private field by name and returns the same data, so calls can be nested into
        /// constructors.
        /// </summary>
        private static T Data<T>(T data, string field, string value) where T : InputData => Host.Set(data, field, value);

        /// <summary>
        /// A box collider makes the object hittable by the gaze ray.
        /// </summary>
        private static T Target<T>(string name, Vector3 position) where T : Component
        {
            var target = new GameObject(name);
            target.transform.position = position;
            target.AddComponent<BoxCollider>();
            return target.AddComponent<T>();
        }

        /// <summary>
        /// Counts the pointer clicks the reticle sends.
        /// </summary>
        private class Clicker : MonoBehaviour, IPointerClickHandler
        {
            internal int Clicks;

            public void OnPointerClick(PointerEventData eventData) => Clicks++;
        }

        private sealed class SlowClicker : Clicker, ICustomDwellTime
        {
            public float CustomDwellTime => 1f;
        }

        private sealed class RepeatingClicker : Clicker, ICustomAutoTrigger
        {
            public float ResetDelay => 0.5f;
        }
    }
}
