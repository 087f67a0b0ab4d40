/*
 * Each test loads a level through the static stub engine, holds keys for a number of frames with
 * Run, and then checks objects found by name. xUnit builds a new instance for each test, so the
 * constructor registers the levels and resets the player count every time. Solar loads the game
 * level and runs one frame so every behaviour has had Start. Keys pressed in separate Run calls
 * count as separate presses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	public GameTests()
	{
		Levels.Register();
		title_selector.NbPlayers = 4;
	}

	/// <summary>
	/// Hold forgets the previous frame's keys, so GetKeyDown is true for these keys on the first of
	/// the frames only.
	/// </summary>
	static void Run(int frames, params KeyCode[] keys)
	{
		Input.Hold(keys, new Dictionary<string, float>());
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	/// <summary>
	/// First throws when no object has the name. Unlike GameObject.Find, it also returns inactive
	/// objects.
	/// </summary>
	static GameObject Obj(string name) => Engine.objects.First(o => o.name == name);
	static spaceship Ship(int n) => Obj("ship" + n).GetComponent<spaceship>();
	static string Sprite(string name) => Obj(name).GetComponent<SpriteRenderer>().sprite.name;
	static bool Playing(string name) => Obj(name).GetComponent<AudioSource>().isPlaying;

	static GameObject Solar()
	{
		Engine.Load("solar2");
		Run(1);
		return Obj("ship1");
	}

	[Fact]
	public void Menu_wraps_to_the_tutorial_and_starts_four_players()
	{
		Engine.Load("title");
		// Each key gets its own Run, so each one is a new press rather than a held key.
		Run(1, KeyCode.UpArrow);
		Run(1, KeyCode.Space);
		Assert.Equal("tutorial", Engine.level);
		Engine.Load("title");
		Run(1, KeyCode.DownArrow);
		Run(1, KeyCode.RightArrow);
		Run(1, KeyCode.Space);
		Assert.Equal("solar2", Engine.level);
		Assert.Equal(4, title_selector.NbPlayers);
	}

	[Fact]
	public void Only_the_chosen_players_play()
	{
		Engine.Load("title");
		Run(1, KeyCode.RightArrow);
		Run(1, KeyCode.Space);
		Run(1);
		// With two players chosen, ships 3 and 4 are inactive after the first frame of solar2.
		Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(1, 4).Select(n => Obj("ship" + n).activeSelf));
	}

	[Fact]
	public void Ship_falls_thrusts_at_most_max_speed_and_turns()
	{
		Transform ship = Solar().transform;
		Run(10);
		Assert.True(ship.position.x > -6.5f);
		Run(40, KeyCode.UpArrow);
		Vector3 before = ship.position;
		Run(1, KeyCode.UpArrow);
		Assert.InRange((ship.position - before).magnitude, 0.049f, 0.0501f);
		Run(10, KeyCode.LeftArrow);
		Assert.Equal("ship_right", Sprite("ship1"));
		Assert.InRange(ship.eulerAngles.z, 45, 55);
		// The stick pushed up aims the ship at 90 degrees, the short way round.
		Input.Hold(new KeyCode[0], new Dictionary<string, float> { ["Y1"] = -1 });
		for (int i = 0; i < 30; i++) Engine.Frame();
		Assert.InRange(ship.eulerAngles.z, 85, 95);
	}

	[Fact]
	public void Blink_then_explode_drops_the_item_and_respawns()
	{
		GameObject ship = Solar();
		Vector3 start = ship.transform.position;
		Run(1, KeyCode.RightShift);
		Assert.Equal(0.2f, ship.GetComponent<SpriteRenderer>().color.a);
		// Ship and item colliders both have radius 0.3, so a distance of 0 is under 0.6 and the
		// item is taken on the next frame.
		Obj("item1").transform.position = start;
		Run(1);
		Assert.Equal(1f, ship.GetComponent<SpriteRenderer>().color.a);
		Assert.True(Obj("item1").GetComponent<item>().isTaken);

		Run(1, KeyCode.Return);
		Transform explosion = Obj("explosion(Clone)").transform;
		Vector3 blast = explosion.position;
		Assert.True(ship.GetComponent<spaceship>().isDead);
		Assert.True(Playing("explosion-sound"));
		// The item is back at its starting place, (5, 0) for item1.
		Assert.Equal(5f, Obj("item1").transform.position.x);
		Assert.False(Obj("item1").GetComponent<item>().isTaken);
		// No second death while dead: the explosion stays where the ship was, and grows.
		Run(10, KeyCode.Return);
		Assert.Equal(blast, explosion.position);
		Assert.True(explosion.localScale.x > 0.55f);
		Run(120);
		Assert.False(ship.GetComponent<spaceship>().isDead);
		Assert.True((ship.transform.position - start).magnitude < 0.2f);
		// Quit sends OnBecameInvisible to every sprite in view, and the assert checks that this
		// does not kill the ship.
		Engine.Quit();
		Assert.False(ship.GetComponent<spaceship>().isDead);
	}

	[Fact]
	public void Sun_is_sad_at_two_ships_crashing_and_laughs_at_a_crash_into_it()
	{
		title_selector.NbPlayers = 2;
		// Putting ship1 on ship2 makes their colliders overlap on the next frame.
		Solar().transform.position = Obj("ship2").transform.position;
		Run(1);
		Assert.True(Ship(1).isDead && Ship(2).isDead);
		Assert.Equal("sun_sad", Sprite("sun"));
		// After 181 more frames, about three seconds at 1/60 s each, the face has returned to
		// regular.
		Run(181);
		Assert.Equal("sun_regular", Sprite("sun"));
		// The origin is the sun's centre, inside its collider of radius 1.
		Obj("ship1").transform.position = Vector3.zero;
		Run(1);
		Assert.True(Ship(1).isDead);
		Assert.Equal("sun_laught", Sprite("sun"));
		// At x 20 the ship is beyond the right edge of 8, so it gets OnBecameInvisible.
		Obj("ship2").transform.position = new Vector3(20, 0, 0);
		Run(1);
		Assert.True(Ship(2).isDead);
	}

	[Fact]
	public void Ship_carries_an_item_to_the_earth_and_cannot_take_it_again()
	{
		GameObject ship = Solar();
		Run(40, KeyCode.UpArrow);
		Assert.Equal(ship.transform.position, Obj("item0").transform.position);
		Run(35, KeyCode.UpArrow);
		Assert.True(Obj("element1-0").activeSelf);
		Assert.Equal(new Vector3(-5, 0, 0), Obj("item0").transform.position);
		Obj("item0").transform.position = ship.transform.position;
		Run(1);
		Assert.False(Obj("item0").GetComponent<item>().isTaken);
	}

	[Fact]
	public void Fourth_delivery_speeds_the_music_and_seventh_wins()
	{
		Transform ship = Solar().transform;
		for (int i = 0; i < 7; i++)
		{
			// Item and ship meet at ship1's start, so the ship takes the item; moving the ship to
			// the earth then delivers it.
			ship.position = Obj("item" + i).transform.position = new Vector3(-6.5f, 0, 0);
			Run(1);
			ship.position = Obj("earth").transform.position;
			Run(1);
			// From the fourth delivery (i = 3) the fast music plays and the normal music has
			// stopped.
			if (i < 6) Assert.Equal(i >= 3, Playing("music-fast") && !Playing("music"));
		}
		Assert.Equal("win1", Engine.level);
		Run(181);
		Assert.Equal("title", Engine.level);
	}

	[Fact]
	public void Osc_message_steers_the_ship_and_a_bad_datagram_is_dropped()
	{
		Solar();
		using var udp = new UdpClient();
		void Send(byte[] datagram, int button)
		{
			// Port 9001 is 9000 plus player 1.
			udp.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, 9001));
			// The message arrives on a background thread, so frames run for up to 50 tries of 10
			// ms each until the button shows.
			for (int i = 0; i < 50 && Ship(1).receiveButton != button; i++)
			{
				Thread.Sleep(10);
				Run(1);
			}
			Thread.Sleep(50);
			Run(1);
		}
		// "/ship" padded to 8 bytes, ",i" padded to 4, then the big-endian int 2, for 16 bytes in
		// all.
		Send([.. "/ship\0\0\0,i\0\0"u8, 0, 0, 0, 2], 2);
		Assert.Equal("ship_center", Sprite("ship1"));
		// The int is cut to two bytes, so Unpack gives null and the button stays 2.
		Send([.. "/ship\0\0\0,i\0\0"u8, 0, 0], 0);
		Assert.Equal(2, Ship(1).receiveButton);
		// A well-formed message with a float argument, which sets the sprite back to ship.
		Send([.. "/ship\0\0\0,f\0\0"u8, 0, 0, 0, 0], 0);
		Assert.Equal("ship", Sprite("ship1"));
	}
}
