/*
 * Exercises the example's game components inside a running application. Each test boots a Player,
 * adds an "Arena" scene whose root carries a Timeline, builds its objects there through a
 * callback, then steps time with Host and checks the results. It covers pools, timed despawning,
 * ray and physical weapons, health events, collision forwarding and activators. The pause flag of
 * the application's Chronos clock shows which behaviour follows game time. Dispose then fails any
 * test that logged an error.
 */
using System;
using System.Linq;
using Chronos;
using LannoLor.Application.Game;
using LannoLor.Application.Pools;
using LannoLor.Application.Time;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace LannoLor.Tests
{
    public class ComponentTests : IDisposable
    {
        /// <summary>
        /// Arena sets this, so every test must call Arena before Dispose reads its errors.
        /// </summary>
        private Player player;
        /// <summary>
        /// The application's Chronos clock controller. Tests set its GamePaused to show which
        /// components wait on their Timeline while Host time keeps running.
        /// </summary>
        private ChronosClockController clock;

        /// <summary>Starts the example up to its home level, then loads a scene "Arena" beside it whose root has a Timeline, paused by the application's clock.</summary>
        private GameObject Arena(Action<GameObject> build)
        {
            player = new Player();
            player.Run(10);
            clock = player.App.TimeManager.GetClockController<ChronosClockController>();
            GameObject root = null;
            // The scene builder runs during the load, so root is only filled once the loading loop
            // below has finished.
            Host.RegisterScene("Arena", () =>
            {
                root = new GameObject("Arena");
                root.AddComponent<Timeline>();
                build(root);
            });
            // Stepping 60 Hz frames until isDone lets the build callback run before the root is
            // returned.
            var loading = SceneManager.LoadSceneAsync("Arena", LoadSceneMode.Additive);
            while (!loading.isDone) Host.Frame(1f / 60f);
            return root;
        }

        /// <summary>
        /// Runs after each test, so an error logged anywhere during the test fails it, even when
        /// its own assertions passed.
        /// </summary>
        public void Dispose() => Assert.Empty(player.Errors);

        /// <summary>
        /// SetParent with worldPositionStays false keeps the child's local transform, so the
        /// position is taken relative to the parent.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, Vector3 position)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = position;
            return child;
        }

        /// <summary>
        /// maxCount and prefab are private fields set by name through Host.Set. The prefab must
        /// carry a PoolMember, which MemberPrefab adds.
        /// </summary>
        private static Pool NewPool(GameObject parent, string name, Pool.PoolType type, int maxCount, GameObject prefab)
        {
            var pool = Child(parent, name, Vector3.zero).AddComponent<Pool>();
            pool.Type = type;
            Host.Set(pool, "maxCount", maxCount);
            Host.Set(pool, "prefab", prefab.GetComponent<PoolMember>());
            return pool;
        }

        /// <summary>
        /// Only a positive lifetime adds a TimedDespawn. The default 0 gives a member that stays
        /// out until it is handed back.
        /// </summary>
        private static GameObject MemberPrefab(float lifetime = 0f)
        {
            var prefab = Host.Prefab("Member");
            prefab.AddComponent<PoolMember>();
            if (lifetime > 0f) Host.Set(prefab.AddComponent<TimedDespawn>(), "lifetime", lifetime);
            return prefab;
        }

        /// <summary>A ray gun at the origin with its line, one of its pools, and a target with health in front of it.</summary>
        private static RayBasedProjectile Gun(GameObject root, string poolField, Pool pool, out ObjectHealth target)
        {
            // Emitter point and direction both use the gun's own transform at the origin. The
            // target sits five units along z with a default unit box, whose near face is at z 4.5.
            var gunObject = Child(root, "Gun", Vector3.zero);
            var gun = gunObject.AddComponent<RayBasedProjectile>();
            // With Damage 10 every hit takes 10 from the target. FireRate 0.5 gives one shot each
            // half second of timeline time.
            gun.Damage = 10;
            gun.FireRate = 0.5f;
            Host.Set(gun, "emitterPoint", gunObject.transform);
            Host.Set(gun, "emitterDirection", gunObject.transform);
            Host.Set(gun, poolField, pool);
            Host.Set(gun, "useLineRenderer", true);
            var targetObject = Child(root, "Target", new Vector3(0f, 0f, 5f));
            targetObject.AddComponent<BoxCollider>();
            target = targetObject.AddComponent<ObjectHealth>();
            return gun;
        }

        [Fact]
        public void PoolsSpawnTheirInactiveMembersThenGiveNoneOrRecycle()
        {
            Pool fixedPool = null, queue = null, stack = null;
            Arena(root =>
            {
                // Each pool holds two members.
                fixedPool = NewPool(root, "Fixed", Pool.PoolType.Fixed, 2, MemberPrefab());
                queue = NewPool(root, "Queue", Pool.PoolType.RecyclingQueue, 2, MemberPrefab());
                stack = NewPool(root, "Stack", Pool.PoolType.RecyclingStack, 2, MemberPrefab());
            });

            var first = fixedPool.Spawn(new Vector3(1f, 2f, 3f), Quaternion.identity);
            var second = fixedPool.Spawn(Vector3.zero, Quaternion.identity);
            Assert.True(first.activeSelf && second.activeSelf && first != second);
            Assert.Equal(new Vector3(1f, 2f, 3f), first.transform.position);
            Assert.Same(fixedPool.transform, first.transform.parent);
            // A Fixed pool with both members out returns null instead of reusing one.
            Assert.Null(fixedPool.Spawn(Vector3.zero, Quaternion.identity));

            // Handing a member back deactivates it and makes it the one the next spawn returns.
            fixedPool.DeSpawn(first.GetComponent<PoolMember>());
            Assert.False(first.activeSelf);
            Assert.Same(first, fixedPool.Spawn(Vector3.zero, Quaternion.identity));

            // A full RecyclingQueue takes back its oldest member and respawns it, still active.
            var oldest = queue.Spawn(Vector3.zero, Quaternion.identity);
            queue.Spawn(Vector3.zero, Quaternion.identity);
            Assert.Same(oldest, queue.Spawn(Vector3.one, Quaternion.identity));
            Assert.True(oldest.activeSelf);

            // A RecyclingStack reuses its newest member instead.
            stack.Spawn(Vector3.zero, Quaternion.identity);
            var newest = stack.Spawn(Vector3.zero, Quaternion.identity);
            Assert.Same(newest, stack.Spawn(Vector3.one, Quaternion.identity));
        }

        [Fact]
        public void APoolOfItsOwnChildrenSpawnsAndRecyclesThem()
        {
            Pool pool = null;
            GameObject a = null, b = null;
            Arena(root =>
            {
                pool = Child(root, "Pool", Vector3.zero).AddComponent<Pool>();
                pool.Type = Pool.PoolType.RecyclingStack;
                // With shouldInstantiate false the pool uses its existing PoolMember children
                // instead of prefab copies, and they start inactive.
                Host.Set(pool, "shouldInstantiate", false);
                (a = Child(pool.gameObject, "A", Vector3.zero)).AddComponent<PoolMember>();
                (b = Child(pool.gameObject, "B", Vector3.zero)).AddComponent<PoolMember>();
            });
            Assert.False(a.activeSelf || b.activeSelf);

            // Spawns follow child order, A then B. With both out, the stack recycles B, the last
            // one given out, and the member's Pool points back at its pool.
            Assert.Same(a, pool.Spawn(Vector3.zero, Quaternion.identity));
            Assert.Same(b, pool.Spawn(Vector3.zero, Quaternion.identity));
            Assert.Same(b, pool.Spawn(Vector3.zero, Quaternion.identity));
            Assert.Same(pool, b.GetComponent<PoolMember>().Pool);
        }

        [Fact]
        public void TimedDespawnHandsItsMemberBackAfterItsLifetimeOnItsTimeline()
        {
            Pool plain = null, timed = null;
            Arena(root =>
            {
                // Both members live one second; only the second has its own Timeline.
                plain = NewPool(root, "Plain", Pool.PoolType.Fixed, 1, MemberPrefab(1f));
                var onTimeline = MemberPrefab(1f);
                onTimeline.AddComponent<Timeline>();
                timed = NewPool(root, "Timed", Pool.PoolType.Fixed, 1, onTimeline);
            });
            var plainMember = plain.Spawn(Vector3.zero, Quaternion.identity);
            var timedMember = timed.Spawn(Vector3.zero, Quaternion.identity);

            // While the clock is paused, 1.5 s of Host time despawns the plain member but not the
            // one on a Timeline.
            clock.GamePaused = true;
            Host.Run(1.5f);
            Assert.False(plainMember.activeSelf);
            Assert.True(timedMember.activeSelf);

            // After unpausing, 1.1 s passes the 1 s lifetime. The freed member is then the one the
            // Fixed pool of one spawns next.
            clock.GamePaused = false;
            Host.Run(1.1f);
            Assert.False(timedMember.activeSelf);
            Assert.Same(timedMember, timed.Spawn(Vector3.zero, Quaternion.identity));
        }

        [Fact]
        public void RayBasedProjectileHitsDamagesAndShowsItsLine()
        {
            RayBasedProjectile gun = null;
            ObjectHealth target = null;
            Pool impacts = null;
            Arena(root => gun = Gun(root, "hitImpact", impacts = NewPool(root, "Impacts", Pool.PoolType.Fixed, 3, MemberPrefab()), out target));
            var line = gun.GetComponent<LineRenderer>();
            // The line stays hidden until a shot.
            Assert.False(line.enabled);

            // One shot along z hits the box face at z 4.5. Health drops from 100 by 10 to 90, the
            // line shows, and one impact member sits at the hit point.
            gun.SingleShot();

            Assert.Equal(90, target.Health);
            Assert.True(line.enabled);
            Assert.Equal(new Vector3(0f, 0f, 4.5f), impacts.GetComponentsInChildren<PoolMember>().Single().transform.position);
            // The line is hidden again 0.6 s later.
            Host.Run(0.6f);
            Assert.False(line.enabled);

            // A 4-unit ray stops short of the face at 4.5, so this shot does no damage.
            gun.MaxRayDistance = 4f;
            gun.SingleShot();
            Assert.Equal(90, target.Health);
        }

        [Fact]
        public void RayBasedProjectileFiresContinuouslyOnTheTimelineUntilStoppedPausedOrDisabled()
        {
            RayBasedProjectile gun = null;
            ObjectHealth target = null;
            Pool flashes = null;
            // Flashes come from a RecyclingQueue of two.
            Arena(root => gun = Gun(root, "muzzleFlash", flashes = NewPool(root, "Flashes", Pool.PoolType.RecyclingQueue, 2, MemberPrefab()), out target));

            // In the first 0.75 s, shots at 0 and 0.5 s land two hits (100 to 80) and spawn two
            // flashes, filling the queue.
            gun.ContinuousFiring();
            Host.Run(0.75f);
            Assert.Equal(80, target.Health);
            Assert.Equal(2, flashes.GetComponentsInChildren<PoolMember>().Length);
            Assert.Equal(new Vector3(0f, 0f, 1000f), gun.GetComponent<LineRenderer>().GetPosition(1));

            // While paused, a full second lands no shot. On resuming, 0.3 s moves timeline time
            // from 0.75 to 1.05, past the shot due at 1.0 s, so health falls to 70.
            clock.GamePaused = true;
            Host.Run(1f);
            Assert.Equal(80, target.Health);
            clock.GamePaused = false;
            Host.Run(0.3f);
            Assert.Equal(70, target.Health);

            // After stopping, a second of running adds no hits.
            gun.StopContinuousFiring();
            Host.Run(1f);
            Assert.Equal(70, target.Health);

            // Starting again fires once at once (70 to 60). Deactivating the gun straight after
            // stops any further shot in the following second.
            gun.ContinuousFiring();
            gun.gameObject.SetActive(false);
            Host.Run(1f);
            Assert.Equal(60, target.Health);
        }

        [Fact]
        public void PhysicalProjectileEmitterSpawnsProjectilesThatFly()
        {
            PhysicalProjectileEmitter emitter = null;
            Pool projectiles = null, flashes = null;
            var fired = 0;
            Arena(root =>
            {
                // The projectile prefab gets thrust settings and no gravity, so the velocity stays
                // purely along z.
                var prefab = MemberPrefab();
                var projectile = prefab.AddComponent<PhysicalProjectile>();
                projectile.MaxThrust = 2f;
                projectile.ChangeInThrust = 1f;
                projectile.ChangeVelocityIsActive = true;
                prefab.GetComponent<Rigidbody>().useGravity = false;
                var emitterObject = Child(root, "Emitter", Vector3.zero);
                emitter = emitterObject.AddComponent<PhysicalProjectileEmitter>();
                emitter.FireRate = 0.5f;
                projectiles = NewPool(root, "Projectiles", Pool.PoolType.Fixed, 5, prefab);
                flashes = NewPool(root, "Flashes", Pool.PoolType.Fixed, 5, MemberPrefab());
                Host.Set(emitter, "emitterPoint", emitterObject.transform);
                Host.Set(emitter, "muzzleFlash", flashes);
                Host.Set(emitter, "physicalProjectPool", projectiles);
                // Host.Get reads the emitter's private enemyFireSingle event so that each shot is
                // counted.
                Host.Get<UnityEvent>(emitter, "enemyFireSingle").AddListener(() => fired++);
            });

            // After one shot and 0.1 s there is one count and one flash. Thrust is at its maximum
            // of 2, velocity is 2 along z, and the position is checked to three decimals.
            emitter.SingleShot();
            var shot = projectiles.GetComponentsInChildren<PhysicalProjectile>().Single();
            Host.Run(0.1f);
            Assert.Equal(1, fired);
            Assert.Single(flashes.GetComponentsInChildren<PoolMember>());
            Assert.Equal(2f, shot.Thrust);
            Assert.Equal(new Vector3(0f, 0f, 2f), shot.GetComponent<Rigidbody>().velocity);
            Assert.Equal(0.18f, shot.transform.position.z, 3);

            // Continuous firing with FireRate 0.5 adds shots at 0 and 0.5 s within 0.75 s,
            // bringing the count to 3. Stopping then holds the count.
            emitter.ContinuousFiring();
            Host.Run(0.75f);
            Assert.Equal(3, fired);
            emitter.StopContinuousFiring();
            Host.Run(1f);
            Assert.Equal(3, fired);

            // As with the ray gun, only the shot fired on the call itself counts (4) once the
            // emitter is deactivated.
            emitter.ContinuousFiring();
            emitter.gameObject.SetActive(false);
            Host.Run(1f);
            Assert.Equal(4, fired);
        }

        [Fact]
        public void ObjectHealthReportsDamageLowHealthAndDeath()
        {
            ObjectHealth health = null;
            Arena(root => health = Child(root, "Enemy", Vector3.zero).AddComponent<ObjectHealth>());
            var events = string.Empty;
            health.DamageReceived.AddListener(go => events += "damage ");
            // onLowHealth is private, so it is read by name through Host.Get.
            Host.Get<UnityEventGameObject>(health, "onLowHealth").AddListener(go => events += "low ");
            health.Death.AddListener(go => events += "death ");

            // Starting from 100, the 30 hit leaves 70 and raises damage. The 60 hit leaves 10 and
            // raises damage, then low health. The last 10 reaches 0 and raises only death, after
            // which Health is back at TotalHealth.
            health.Health -= 30;
            health.Health -= 60;
            health.Health -= 10;

            Assert.Equal("damage damage low death ", events);
            Assert.Equal(health.TotalHealth, health.Health);
        }

        [Fact]
        public void InteractionEventsForwardCollisionsAndTriggers()
        {
            InteractionEvents events = null;
            GameObject wall = null, zone = null;
            Arena(root =>
            {
                // The body gets a gravity-free Rigidbody, so physics callbacks reach it while it
                // stays in place.
                var body = Child(root, "Body", Vector3.zero);
                body.AddComponent<BoxCollider>();
                body.AddComponent<Rigidbody>().useGravity = false;
                events = body.AddComponent<InteractionEvents>();
                (wall = Child(root, "Wall", new Vector3(0f, 0f, 0.5f))).AddComponent<BoxCollider>();
                (zone = Child(root, "Zone", new Vector3(0f, 0f, 20f))).AddComponent<BoxCollider>().isTrigger = true;
            });
            var log = string.Empty;
            events.OnCollisionEnterEvent.AddListener(c => log += "enter:" + c.gameObject.name + " ");
            events.OnCollisionStayEvent.AddListener(c => log += "stay ");
            events.OnCollisionExitEvent.AddListener(c => log += "exit ");
            events.OnTriggerEnterEvent.AddListener(c => log += "trigger:" + c.name + " ");
            events.OnTriggerStayEvent.AddListener(c => log += "inside ");
            events.OnTriggerExitEvent.AddListener(c => log += "left ");

            // Each 0.02 s frame adds one entry. The wall at z 0.5 overlaps the body's unit box, so
            // frame one enters and frame two stays, and moving the wall to z 9 gives exit. The
            // trigger zone moved onto the body gives trigger, then inside, and moving it away
            // gives left.
            Host.Frame(0.02f);
            Host.Frame(0.02f);
            wall.transform.position = new Vector3(0f, 0f, 9f);
            Host.Frame(0.02f);
            zone.transform.position = Vector3.zero;
            Host.Frame(0.02f);
            Host.Frame(0.02f);
            zone.transform.position = new Vector3(0f, 0f, 20f);
            Host.Frame(0.02f);

            Assert.Equal("enter:Wall stay exit trigger:Zone inside left ", log);
        }

        [Fact]
        public void ActivatorsFollowTheirObjectBeingEnabled()
        {
            GameObject timed = null, effect = null;
            Arena(root =>
            {
                timed = Child(root, "Timed", Vector3.zero);
                // ObjectActivate gets a duration of 1 through its private field.
                Host.Set(timed.AddComponent<ObjectActivate>(), "duration", 1);
                effect = Child(root, "Effect", Vector3.zero);
                effect.AddComponent<ParticleEffectActivate>();
            });
            var particles = effect.GetComponent<ParticleSystem>();

            // ObjectActivate deactivates its object after its 1 s duration: it is active at 0.9 s
            // and inactive by 1.1 s.
            Host.Run(0.9f);
            Assert.True(timed.activeSelf);
            Host.Run(0.2f);
            Assert.False(timed.activeSelf);

            // ParticleEffectActivate's ParticleSystem plays while the object is active and stops
            // as soon as the object is deactivated.
            Assert.True(particles.isPlaying);
            effect.SetActive(false);
            Assert.False(particles.isPlaying);
        }
    }
}
