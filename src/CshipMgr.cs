/*
 * Keeps a fixed pool of 500 Cship objects and a table of 27 part templates: bodies, wings,
 * turrets, rocks and boss missiles, each with mount offsets, fire points and a sprite id.
 * createShip claims the first free slot and bumps numActiveShips. process, draw and
 * checkCollisions stop scanning once they have seen that many in-use ships. The constructor fills
 * the templates by position and loadContent assigns sprites by the same positions, so the two
 * sequences must stay in step. reset frees every slot and then spawns the human fighters, which
 * land in slots 0 and 1 because the scan starts at index 0; process and drawProx read the players
 * from those slots.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame {
	/// <summary>
	/// Template for one ship part; each slot in CshipMgr.element holds one, and all are filled in
	/// the CshipMgr constructor.
	/// </summary>
	public class CshipElement {
		public EshipElement	type;						// Type of ship element
		public Vector2		fixOffest;			// If fighter, offset from body (else 0)
		public Vector2		weaponOffset1;	// Where to fire from

		public Vector2		weaponOffset2;	// Where to fire from

		// Wings
			public	Vector2 wingOffset1;
			public	Vector2 wingOffset2;
		
			public	float 	wing1Ang;
			public	float 	wing2Ang;

		public Esprite esprite;
	}

	public class CshipMgr {
		/// <summary>
		/// Size of the preallocated pool; createShip reports an error once every slot is in use.
		/// </summary>
		private const int MaxShips = 500;

		private Game1 game;
		/// <summary>
		/// Number of in-use slots. The scans in process, draw and checkCollisions stop after seeing
		/// this many, so if it falls below the true count, ships in later slots are skipped.
		/// </summary>
		public	int numActiveShips;
		// Counts every ship made, so process() can tell how many its ships spawned.
		private int numShipsCreated;
		/// <summary>
		/// Filled in constructor order, not by EshipElement value; the sprite assignments in
		/// loadContent use the same order.
		/// </summary>
		public CshipElement[] element = new CshipElement[27];
		public	Cship[] ship = new Cship[MaxShips];

		/// <summary>
		/// Rebuilt on every process call from the isMiniBoss flags of the ships it visits.
		/// </summary>
		public bool bossActive;
		/// <summary>
		/// Timer in units of game.frameTimeX that wraps past 0.1; hitFlashCol alternates between
		/// yellow and red as it cycles.
		/// </summary>
		public float hitFlash;
		public Color hitFlashCol;

		public CshipMgr(Game1 gamePtr) {
			int e = 0;

			game = gamePtr;

			// Templates for each component of a ship, including wings

			element[e] = new CshipElement();
			// The standard body has wing mounts 44 px either side of its centre, both at angle 0.
			element[e].type = EshipElement.Body;
			element[e].fixOffest          = new Vector2(  0, 0);
			element[e].weaponOffset1      = new Vector2(  0, 0);
			element[e].weaponOffset2      = new Vector2(  0, 0);
			element[e].wingOffset1  = new Vector2( 44, 0);
			element[e].wing1Ang			= MathHelper.ToRadians(0);
			element[e].wingOffset2  = new Vector2(-44, 0);
			element[e].wing2Ang			= MathHelper.ToRadians(0);
			e++;

			// A wing
			element[e] = new CshipElement();
			element[e].type = EshipElement.RightWing;
			element[e].fixOffest = new Vector2( 40, 25);
			element[e].weaponOffset1 = new Vector2( -25, -80);	// Special
			element[e].weaponOffset2 = new Vector2(  20, +20);	// Special
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// B wing
			element[e] = new CshipElement();
			element[e].type = EshipElement.LeftWing;
			element[e].fixOffest = new Vector2(-40, 25);
			element[e].weaponOffset1 = new Vector2( 25, -80);
			element[e].weaponOffset2 = new Vector2(-20, +20);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Bosh body
			element[e] = new CshipElement();
			element[e].type = EshipElement.BossBody;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(  0, 0);
			element[e].weaponOffset2 = new Vector2(  0, 0);
			element[e].wingOffset1 = new Vector2(120, 0);
			element[e].wing1Ang = MathHelper.ToRadians(0);
			element[e].wingOffset2 = new Vector2(-120, 0);
			element[e].wing2Ang = MathHelper.ToRadians(0);
			e++;

			// Bosh weapon pod right
			element[e] = new CshipElement();
			element[e].type = EshipElement.BossWingRight;
			// The right pod sits at negative x and the left pod at positive x, the reverse of the
			// standard wing pair.
			element[e].fixOffest = new Vector2(-40, 25);
			element[e].weaponOffset1 = new Vector2(25, 0);
			element[e].weaponOffset2 = new Vector2(  - 20, -50);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Bosh weapon pod left
			element[e] = new CshipElement();
			element[e].type = EshipElement.BossWingLeft;
			element[e].fixOffest = new Vector2(40, 25);
			element[e].weaponOffset1 = new Vector2(-25, 0);
			element[e].weaponOffset2 = new Vector2(    20, -50);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Small fighter body
			element[e] = new CshipElement();
			element[e].type = EshipElement.FighterBody;
			element[e].fixOffest = new Vector2( 0, 0);
			element[e].weaponOffset1 = new Vector2(  0, 0);
			element[e].weaponOffset2 = new Vector2(  0, 0);
			// Fighter wings mount 44 px either side and 80 px down from the body centre.
			element[e].wingOffset1 = new Vector2(44, 80);
			element[e].wing1Ang = MathHelper.ToRadians(0);
			element[e].wingOffset2 = new Vector2(-44, 80);
			element[e].wing2Ang = MathHelper.ToRadians(0);
			e++;

			// Small fighter wing right
			element[e] = new CshipElement();
			element[e].type = EshipElement.FighterWingRight;
			element[e].fixOffest = new Vector2(40, 25);
			element[e].weaponOffset1 = new Vector2(  -25, -60);
			element[e].weaponOffset2 = new Vector2(  40, 0);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Small fighter wing left
			element[e] = new CshipElement();
			element[e].type = EshipElement.FighterWingLeft;
			element[e].fixOffest = new Vector2(-40, 25);
			element[e].weaponOffset1 = new Vector2(25, -60);
			element[e].weaponOffset2 = new Vector2(-40, 0);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;
			// Bomber 

			// Small bomber wing right
			element[e] = new CshipElement();
			element[e].type = EshipElement.BomberWingRight;
			element[e].fixOffest = new Vector2(40, 25);
			element[e].weaponOffset1 = new Vector2(  -25, -60);
			element[e].weaponOffset2 = new Vector2(  40, 0);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Small bomber wing left
			element[e] = new CshipElement();
			element[e].type = EshipElement.BomberWingLeft;
			element[e].fixOffest = new Vector2(-40, 25);
			element[e].weaponOffset1 = new Vector2(25, -60);
			element[e].weaponOffset2 = new Vector2(-40, 0);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;


			// Small scout wing right
			element[e] = new CshipElement();
			element[e].type = EshipElement.ScoutWingRight;
			element[e].fixOffest = new Vector2(40, 25);
			element[e].weaponOffset1 = new Vector2(  -25, -60);
			element[e].weaponOffset2 = new Vector2(  40, 0);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Small scout wing left
			element[e] = new CshipElement();
			element[e].type = EshipElement.ScoutWingLeft;
			element[e].fixOffest = new Vector2(-40, 25);
			element[e].weaponOffset1 = new Vector2(25, -60);
			element[e].weaponOffset2 = new Vector2(-40, 0);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;


			// Laser turret
			element[e] = new CshipElement();
			element[e].type = EshipElement.LaserTurret;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			// Missile turret
			element[e] = new CshipElement();
			element[e].type = EshipElement.MissileTurret;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.RadialMissleTurret;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.SweepBlobTurret;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.Rock1;
			element[e].fixOffest= new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.Rock1b;
			element[e].fixOffest= new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.Rock2;
			element[e].fixOffest= new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.Rock3;
			element[e].fixOffest= new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;




			// Boss missile
			element[e] = new CshipElement();
			element[e].type = EshipElement.BossMissile;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;

			// Boss missile 2
			element[e] = new CshipElement();
			element[e].type = EshipElement.BossMissile2;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(999, 0);
			element[e].weaponOffset2 = new Vector2(999, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;


			// Super boss body
			element[e] = new CshipElement();
			element[e].type = EshipElement.SuperBossBody;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2( 20, 40);
			element[e].weaponOffset2 = new Vector2(-35, 40);
			element[e].wingOffset1 = new Vector2(120, 0);
			element[e].wing1Ang = MathHelper.ToRadians(0);
			element[e].wingOffset2 = new Vector2(-120, 0);
			element[e].wing2Ang = MathHelper.ToRadians(0);
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.SuperBossWingRight;
			element[e].fixOffest = new Vector2(-15, 25);
			element[e].weaponOffset1 = new Vector2( 30, -5);
			element[e].weaponOffset2 = new Vector2(  5, -60);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			element[e] = new CshipElement();
			element[e].type = EshipElement.SuperBossWingLeft;
			element[e].fixOffest = new Vector2(0, 25);
			element[e].weaponOffset1 = new Vector2(-30, -5);
			element[e].weaponOffset2 = new Vector2( -5, -60);
			element[e].wingOffset1 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2( 0,0);					 
			element[e].wing1Ang = 0;
			e++;

			// Bulldog body
			element[e] = new CshipElement();
			element[e].type = EshipElement.BullDogBody;
			element[e].fixOffest = new Vector2(0, 0);
			element[e].weaponOffset1 = new Vector2(  0, 0);
			element[e].weaponOffset2 = new Vector2(  0, 0);
			element[e].wingOffset1 = new Vector2(999, 0);	// Dont use
			element[e].wing1Ang = 0;
			element[e].wingOffset2 = new Vector2(999, 0);	 
			element[e].wing1Ang = 0;
			e++;


			// Every slot is allocated once, here, and gets its own index, so later spawning only
			// flips inUse and never allocates.
			for (int i = 0; i < MaxShips; i++) {
				ship[i] = new Cship(gamePtr, i);
			}
		}

		/// <summary>
		/// Frees every slot and respawns the players. Because the pool is then empty, createShip
		/// hands out slot 0 first and, in co-op, slot 1 next.
		/// </summary>
		public void reset() {
			int i;

			numActiveShips = 0;
			for (i = 0; i < MaxShips; i++) {
				ship[i].inUse = false;
			}

			// Co-op puts two fighters at x 440 and 840, 200 px either side of the single-player
			// start at 640, all at y 360.
			if (game.coopMode) {
				createShip(EshipType.Fighter, true, 440, 360, -1, 0, false);
				createShip(EshipType.Fighter, true, 840, 360, -1, 0, false);
			}
			else {
				createShip(EshipType.Fighter, true, 640, 360, -1, 0, false);
			}
		}

		public void loadContent(ContentManager content) {
			int e = 0;

			// Each line takes the next index, so a template added to or moved in the constructor
			// needs the same change here.
			element[e++].esprite = Esprite.ElementBody;
			element[e++].esprite = Esprite.ElementWing;
			element[e++].esprite = Esprite.ElementWingLeft;

		
			element[e++].esprite = Esprite.BossBody;
			element[e++].esprite = Esprite.BossWingRight;
			element[e++].esprite = Esprite.BossWingLeft;

			element[e++].esprite = Esprite.FighterBody;
			element[e++].esprite = Esprite.FighterWingRight;
			element[e++].esprite = Esprite.FighterWingLeft;


			element[e++].esprite = Esprite.BomberWingRight;
			element[e++].esprite = Esprite.BomberWingLeft;

			element[e++].esprite = Esprite.ScoutWingRight;
			element[e++].esprite = Esprite.ScoutWingLeft;

			element[e++].esprite = Esprite.ElementLaserTurret;
			element[e++].esprite = Esprite.ElementMissileTurret;
			// RadialMissleTurret and SweepBlobTurret reuse the laser and missile turret sprites.
			element[e++].esprite = Esprite.ElementLaserTurret;
			element[e++].esprite = Esprite.ElementMissileTurret;
			element[e++].esprite = Esprite.Rock1;
			element[e++].esprite = Esprite.Rock1b;
			element[e++].esprite = Esprite.Rock2;
			element[e++].esprite = Esprite.Rock3;

			element[e++].esprite = Esprite.BossMissile;
			element[e++].esprite = Esprite.BossMissile2;

			element[e++].esprite = Esprite.SuperBossBody;
			element[e++].esprite = Esprite.SuperBossWingRight;
			element[e++].esprite = Esprite.SuperBossWingLeft;

			element[e++].esprite = Esprite.BullDogShip;

		}

		public void process() {
			// While game.theViz is set, ships are not updated or collided and the hit-flash timer
			// does not advance.
			if (game.theViz) return;

			int	i;
			int nums = 0;
			// The count is snapshotted before the loop, and ships created during ship.process()
			// are added to it, as the scan may meet them; ships freed there can make it scan
			// further than needed.
			int ne = numActiveShips;
			// Snapshot of the creation counter; the difference from numShipsCreated later gives
			// how many ships were spawned during this loop.
			int created = numShipsCreated;

			bossActive = false;
			for (i = 0; i < MaxShips; i++) {
				if (ship[i].inUse == true) {
					ship[i].process();
					
					if (ship[i].isMiniBoss) bossActive = true;

					// Body collisions: each living enemy that is not a mini-boss is tested against
					// each living player at its position with damage 1000. The co-op check keeps
					// ship[1] from being treated as a player when it is an ordinary enemy.
					if (ship[i].isHuman == false && ship[i].isDying == false && ship[i].isMiniBoss == false) {
						if (ship[0].isDying == false) ship[0].checkCollisions(ship[i].getPos(), 1000);	// Player 1 = Target 0
						if (game.coopMode && ship[1].isDying == false) ship[1].checkCollisions(ship[i].getPos(), 1000);
					}

					nums++;
					// Example: with three ships active and one spawned mid-loop, the target is 3 +
					// 1 = 4. The loop stops after visiting four in-use ships.
					if (nums == ne + numShipsCreated - created) break;
				}
			}

			// Example: hitFlash goes 0.04 (red), 0.07 (yellow), then 0.11, which resets it to 0
			// (red), so the colour cycles once per 0.1 of frame time.
			hitFlash += game.frameTimeX;
			if (hitFlash > 0.1f) hitFlash = 0;
			if (hitFlash > 0.05f) {
				hitFlashCol = Color.Yellow;
			}
			else {
				hitFlashCol = Color.Red;
			}

		}

		/// <summary>
		/// Draws either only the boss types (MiniBoss, SuperBoss, BullDog) or only the rest.
		/// Calling it once each way draws every ship exactly once and lets the caller layer bosses
		/// above or below the others.
		/// </summary>
		public void draw(bool drawBosses) {
			int	i;
			int nums = 0;

			for (i = 0; i < MaxShips; i++) {
				if (ship[i].inUse == true) {
					if (drawBosses) {
						if (	ship[i].shipType == EshipType.MiniBoss ||
									ship[i].shipType == EshipType.SuperBoss ||
									ship[i].shipType == EshipType.BullDog) {
							ship[i].draw();
						}
					}
					else {
						if (ship[i].shipType != EshipType.MiniBoss &&
								ship[i].shipType != EshipType.SuperBoss &&
								ship[i].shipType != EshipType.BullDog) {
							ship[i].draw();
						}
					}
					// Counts every in-use ship, drawn or not, so the early break still matches
					// numActiveShips in both passes.
					nums++;
					if (nums == numActiveShips) break;
				}
			}
		}

		/// <summary>
		/// When the two players are within 120 px (squared length under 14400), draws "1" in red
		/// and "2" in blue, 5 px right of and 25 px above each ship, so overlapping players can be
		/// told apart.
		/// </summary>
		public void drawProx() {
			Vector2 v =	new Vector2();

			v.X = ship[0].getPos().X - ship[1].getPos().X;
			v.Y = ship[0].getPos().Y - ship[1].getPos().Y;

			if (v.LengthSquared() < 120 * 120) {
				
				Vector2 pos = new Vector2();
				Color col = Color.Red;
				col.B = col.G = 50;
				col.A = 220;

				pos.X = ship[0].getPos().X + 5;
				pos.Y = ship[0].getPos().Y - 25;
				game.drawString("1", pos, 0.3f, col, 0.8f, true, false, true);

				col = Color.Blue;
				col.G = col.R = 90;
				col.A = 220;
				pos.X = ship[1].getPos().X + 5;
				pos.Y = ship[1].getPos().Y - 25;
				game.drawString("2", pos, 0.3f, col, 0.8f, true, false, true);
			}
		}

		/// <summary>
		/// Linear scan for the first free slot. Returns that slot's index after the Cship sets
		/// itself up and both counters increase.
		/// </summary>
		public int createShip(EshipType type, bool humanControl, int x, int y, int patId, float shipRot, bool aimAtPlayer1) {
			int i;

			for (i = 0; i < MaxShips; i++) {
				if (ship[i].inUse == false) {
					
					ship[i].createShip(type, humanControl, x, y, patId, shipRot, aimAtPlayer1);
					numActiveShips++;
					numShipsCreated++;
				
					return i;
				}
			}

			// Ran out of ships :(
			game.error("No more free ships");

			return 2;
		}

		
		/// <summary>
		/// Tests a missile against ships on the other side from its shooter, using isHuman to
		/// decide sides. The ship at firedFromId is skipped, and firedFromId must be a valid slot
		/// because its isHuman is read. Returns true at the first ship that reports a hit.
		/// </summary>
		public bool checkCollisions(Vector2 missilePos, int firedFromId, float damage, EMissleType type) {
			int	i;
			bool hit = false;
			int nums = 0;

			for (i = 0; i < MaxShips; i++) {
				// Checked before each slot, so the loop ends as soon as all active ships have been
				// counted.
				if (nums == numActiveShips) break;

				if (ship[i].inUse == true) {
					nums++;
					if (firedFromId != i) {
						if (ship[firedFromId].isHuman != ship[i].isHuman) {
							// A SuperBomb2 uses damage 100 against a MiniBoss only.
							float shipDamage = damage;
							// Example: a SuperBomb2 with damage 5 deals 100 to a MiniBoss but
							// still 5 to a fighter.
							if (type == EMissleType.SuperBomb2 && ship[i].shipType == EshipType.MiniBoss) {
								shipDamage = 100;
							}
							if (ship[i].checkCollisions(missilePos,	shipDamage) == true) {
								hit = true;
								// Stops at the first hit, so one missile damages at most one ship,
								// the one in the lowest slot that reports a hit.
								break;
							}
						}
					}
				}
			}
			return hit;
		}
	}
}
