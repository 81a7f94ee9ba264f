/*
 * Animates one game piece across a board of Node objects, either hopping node to node as a regular
 * marker or driving as a mail truck through precomputed waypoints. SetJumpTarget and
 * SetDriveTarget pick the route and set the jumping flag, and Update then moves the piece every
 * frame. On each landing a hop calls SetJumpTarget again for the next space, while the truck
 * dequeues its next waypoint and heading. Node markerAmt counts drop on departure and rise on
 * arrival, and Update uses them to spread stacked markers apart. When a hop leaves a start node,
 * CheckAndHandleStartMarkers slides the markers still waiting there into the freed slot through
 * SetStartPos.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Marker : MonoBehaviour
{
	/// <summary>
	/// Chooses how SetDriveTarget leaves a node that has no nextNode: GRANDTOUR follows
	/// straightNode, TOUR and ALTTOUR follow the current player's colour-specific Norm or Alt link,
	/// and NORMAL falls back to rightNode. Update also uses it to decide where the camera view is
	/// rotated during a drive.
	/// </summary>
	public enum travelType
	{
		NORMAL,
		TOUR,
		ALTTOUR,
		GRANDTOUR
	}

	public enum markerType
	{
		NOTSET,
		DARREN,
		LISA,
		SANDRA,
		TOM,
		EARL,
		MAILTRUCK
	}

	// Setup
	private const float MAXTIMEOUT = 5f;
	/// <summary>
	/// Countdown in seconds, reset to MAXTIMEOUT whenever a move or a truck waypoint starts and
	/// decremented every frame even while idle. Only the truck branch of Update acts on it, forcing
	/// arrival at the current waypoint after 5 seconds even if the truck is still more than 0.1
	/// units away.
	/// </summary>
	private float timeOut = MAXTIMEOUT;
	public markerType mType;
	public travelType travelPlan;

	// Marker Variables (Jumping)
	private Vector3 pos;
	/// <summary>
	/// Pitch of the hop in degrees: it swings toward maxRotXUp (-20) while rising and toward
	/// maxRotXDown (20) while falling, and snaps back to 0 on landing.
	/// </summary>
	private float curRotX;
	private float maxRotXUp;
	private float maxRotXDown;
	private float rotSpeedX;
	/// <summary>
	/// Vertical speed in world units per frame, added directly to pos.y; deltaVelY lowers it by 3
	/// per second, and it is floored at -maxVelY.
	/// </summary>
	private float curVelY;
	private float deltaVelY;
	private float maxVelY;
	/// <summary>
	/// Yaw used for hops, taken from the departure node's turnRotation; truck headings are queued
	/// separately in truckCurRotY.
	/// </summary>
	private float curRotY;
	/// <summary>
	/// Node the marker is hopping toward; for the truck it ends on the final destination, because
	/// SetDriveTarget walks it forward through every space before the drive begins.
	/// </summary>
	private Node jumpTarget;
	/// <summary>
	/// Truck waypoints, filled by SetDriveTarget with the START, EXTRAPLAYER and JACKPOT nodes met
	/// on the way plus the destination; Update drives straight from one waypoint to the next.
	/// </summary>
	private Queue<Node> drivingTargets = new Queue<Node>();
	private float jumpTime;
	private float driveTime;
	private float elapsedTime;
	private bool jumping;
	/// <summary>
	/// Spaces still to cover in the current move; a hop decrements it on each landing, and
	/// CheckAndHandleStartMarkers treats a marker with 0 here as resting.
	/// </summary>
	private int amtSpacesToMove;

	// Marker Variables (Driving)
	public bool isVehicle;
	/// <summary>
	/// Set after a waypoint is queued, so the next non-EMPTY node is passed over (and the flag
	/// cleared) instead of also being queued.
	/// </summary>
	private bool previouslyAddedNode;
	private bool addTruckRotY;
	private Node curDrivingTarget;
	/// <summary>
	/// Truck headings, paired one-to-one with the nodes queued in drivingTargets: each arrival in
	/// Update dequeues one, so both queues must be filled together.
	/// </summary>
	private Queue<float> truckCurRotY = new Queue<float>();
	/// <summary>
	/// Alternates on each arrival at an EXTRAPLAYER Node5 during TOUR (and during ALTTOUR on
	/// another colour's board), so the view rotates only every second time; InitJump() clears it.
	/// </summary>
	private bool skipExPlayerRot;

	/// <summary>
	/// Captures the starting position and sets the hop tuning: a hop starts at 0.55 units per frame
	/// upward, pitch changes at 100 degrees per second, and hop and drive both start from 0.5
	/// seconds before SetDriveTarget scales the drive time.
	/// </summary>
	void Awake()
	{
		pos = transform.position;
		curRotX = 0f;
		maxRotXUp = -20f;
		maxRotXDown = 20f;
		rotSpeedX = 100f;
		curVelY = 0.55f;//velocity of the jump up
		deltaVelY = 3f;//gravity
		maxVelY = 0.5f;//maximum speed marker can fall
		jumpTime = 0.5f;
		driveTime = jumpTime;
		elapsedTime = 0f;
		timeOut = MAXTIMEOUT;
		jumping = false;
		amtSpacesToMove = 0;

		// Points jumpTarget at the colour's Node0, so a marker that has not moved yet counts as
		// standing on its start node.
		InitJump();
	}

	/// <summary>
	/// Picks the start node from the parent object's name: a marker under "Red Markers" looks up
	/// Node0 under "Red Nodes". Any other parent name, or no parent, leaves jumpTarget unchanged.
	/// It also clears skipExPlayerRot.
	/// </summary>
	public void InitJump()
	{
		if(transform.parent != null)
		{
			switch (transform.parent.name)
			{
			case "Navy Markers":
				jumpTarget = GameObject.Find("Navy Nodes").transform.FindChild("Node0").GetComponent<Node>();
				break;
			case "Cyan Markers":
				jumpTarget = GameObject.Find("Cyan Nodes").transform.FindChild("Node0").GetComponent<Node>();
				break;
			case "Red Markers":
				jumpTarget = GameObject.Find("Red Nodes").transform.FindChild("Node0").GetComponent<Node>();
				break;
			case "Silver Markers":
				jumpTarget = GameObject.Find("Silver Nodes").transform.FindChild("Node0").GetComponent<Node>();
				break;
			default:
				break;
			}
		}

		skipExPlayerRot = false;
	}
    /// <summary>
    /// Same parent-name lookup as InitJump(), but for "Node" plus nodeNum; nodeNum 7 under "Cyan
    /// Markers" finds Node7 under "Cyan Nodes". Unlike InitJump(), it leaves skipExPlayerRot as it
    /// is.
    /// </summary>
    public void InitJump(int nodeNum)
    {
        if (transform.parent != null)
        {
            switch (transform.parent.name)
            {
                case "Navy Markers":
                    jumpTarget = GameObject.Find("Navy Nodes").transform.FindChild("Node" + nodeNum).GetComponent<Node>();
                    break;
                case "Cyan Markers":
                    jumpTarget = GameObject.Find("Cyan Nodes").transform.FindChild("Node" + nodeNum).GetComponent<Node>();
                    break;
                case "Red Markers":
                    jumpTarget = GameObject.Find("Red Nodes").transform.FindChild("Node" + nodeNum).GetComponent<Node>();
                    break;
                case "Silver Markers":
                    jumpTarget = GameObject.Find("Silver Nodes").transform.FindChild("Node" + nodeNum).GetComponent<Node>();
                    break;
                default:
                    break;
            }
        }
    }

	// Update is called once per frame
	void Update()
	{
		if(timeOut > 0)
		{
			timeOut -= Time.deltaTime;
		}

		if (jumping)//marker jumping
		{
			if (!isVehicle)
			{
				// startSpacePosUpdate is set by SetStartPos when the marker only has to shuffle
				// along its start node; otherwise this is a normal hop toward jumpTarget.
				if (!startSpacePosUpdate)
				{
					Vector3 target = jumpTarget.transform.position;
					// A local copy, so doubling it for an occupied node affects only this frame's
					// lerp fraction.
					float _jumpTime = jumpTime;

					// Only adjust position if we have a stacked stack >_<
					if (jumpTarget.markerAmt > 0)
					{
						// Node names carry their index after the four-letter prefix, so "Node12"
						// gives 12; indices 0, 5, 10 and 15 are handled separately below.
						int nodeNum = int.Parse(jumpTarget.name.Substring(4));

						// On the other nodes, an occupied spot shifts the landing point 2 * 1.25 =
						// 2.5 units sideways, with axis and sign taken from the node's
						// turnRotation. A turnRotation other than 0, 90, 180 or 270 leaves the
						// point unshifted.
						if (nodeNum != 0 && nodeNum != 5 && nodeNum != 10 && nodeNum != 15)
						{
							// Set X or Z vector position offset
							int moveVel = 2;

							switch (jumpTarget.turnRotation)
							{
								case 0:
									target.x += moveVel * (1.25f);
									break;
								case 90:
									target.z -= moveVel * (1.25f);
									break;
								case 180:
									target.x -= moveVel * (1.25f);
									break;
								case 270:
									target.z += moveVel * (1.25f);
									break;
							}

							// Doubling the time halves the lerp fraction, so with jumpTime 0.5 the
							// horizontal move is spread over 1 second instead of 0.5.
							_jumpTime *= 2;
						}
						else
						{
							switch (nodeNum)
							{
								case 0:
									// Passing over Node0 with more spaces to go uses a diagonal
									// 1.25 offset chosen by colour. Stopping there lines the
									// marker up behind the others, 2 units per marker already
									// present, so markerAmt 2 puts a navy marker 4 units toward
									// -z.
									if (amtSpacesToMove > 1)
									{
										switch (Globals.Instance.curPlayer.Color)
										{
											case Globals.turn.NAVY:
												target.x += 1.25f;
												target.z += 1.25f;
												break;
											case Globals.turn.CYAN:
												target.x += 1.25f;
												target.z -= 1.25f;
												break;
											case Globals.turn.RED:
												target.x -= 1.25f;
												target.z -= 1.25f;
												break;
											case Globals.turn.SILVER:
												target.x -= 1.25f;
												target.z += 1.25f;
												break;
										}
									}
									else
									{
										switch (Globals.Instance.curPlayer.Color)
										{
											case Globals.turn.NAVY:
												target.z -= (2 * jumpTarget.markerAmt);
												break;
											case Globals.turn.CYAN:
												target.x -= (2 * jumpTarget.markerAmt);
												break;
											case Globals.turn.RED:
												target.z += (2 * jumpTarget.markerAmt);
												break;
											case Globals.turn.SILVER:
												target.x += (2 * jumpTarget.markerAmt);
												break;
										}
									}
									break;
								// Nodes 5, 10 and 15 always use a diagonal offset of 1.25 on both
								// axes, with its direction picked by the current player's colour.
								case 5:
									switch (Globals.Instance.curPlayer.Color)
									{
										case Globals.turn.NAVY:
											target.x += 1.25f;
											target.z -= 1.25f;
											break;
										case Globals.turn.CYAN:
											target.x -= 1.25f;
											target.z -= 1.25f;
											break;
										case Globals.turn.RED:
											target.x -= 1.25f;
											target.z += 1.25f;
											break;
										case Globals.turn.SILVER:
											target.x += 1.25f;
											target.z += 1.25f;
											break;
									}
									break;
								case 10:
									switch (Globals.Instance.curPlayer.Color)
									{
										case Globals.turn.NAVY:
											target.x -= 1.25f;
											target.z -= 1.25f;
											break;
										case Globals.turn.CYAN:
											target.x -= 1.25f;
											target.z += 1.25f;
											break;
										case Globals.turn.RED:
											target.x += 1.25f;
											target.z += 1.25f;
											break;
										case Globals.turn.SILVER:
											target.x += 1.25f;
											target.z -= 1.25f;
											break;
									}
									break;
								case 15:
									switch (Globals.Instance.curPlayer.Color)
									{
										case Globals.turn.NAVY:
											target.x -= 1.25f;
											target.z += 1.25f;
											break;
										case Globals.turn.CYAN:
											target.x += 1.25f;
											target.z += 1.25f;
											break;
										case Globals.turn.RED:
											target.x += 1.25f;
											target.z -= 1.25f;
											break;
										case Globals.turn.SILVER:
											target.x -= 1.25f;
											target.z -= 1.25f;
											break;
									}
									break;
							}
						}
					}

					// Lerps from the current position rather than from where the hop began, so
					// each frame covers that fraction of the remaining distance. Once elapsedTime
					// reaches the jump time the fraction clamps to 1, and x and z sit on the
					// target.
					Vector3 newPos = Vector3.Lerp(pos, target, elapsedTime / _jumpTime);
					elapsedTime += Time.deltaTime;

					pos.x = newPos.x;
					pos.z = newPos.z;
					// Gravity: at 3 per second the initial 0.55 falls to 0.25 after 0.1 seconds
					// and turns negative after about 0.18 seconds.
					curVelY -= deltaVelY * Time.deltaTime;

					if ((curVelY < 0) && (curVelY < -maxVelY))
					{
						curVelY = -maxVelY;
					}

					pos.y += curVelY;

					// Tilts nose up at 100 degrees per second while rising, reaching -20 after 0.2
					// seconds, and tilts nose down 1.5 times faster while falling.
					if (curVelY > 0)
					{
						if (curRotX > maxRotXUp)
						{
							float rot = rotSpeedX * Time.deltaTime;
							curRotX -= rot;
						}
						else
						{
							curRotX = maxRotXUp;
						}
					}
					else // curvelY less than 0
					{
						// Landing height is 0.3 on a node with hasMailbox set and 0 otherwise.
						// Landing is decided by height alone, not by x and z reaching the target.
						float tempMinYPos = 0.0f;

						// Check for empty mailbox node then set floor to 0.3
						if (jumpTarget.hasMailbox)
						{
							tempMinYPos = 0.3f;
						}

						if (pos.y > tempMinYPos)
						{
							if (curRotX < maxRotXDown)
							{
								float rot = rotSpeedX * 1.5f * Time.deltaTime;
								curRotX += rot;
							}
							else
							{
								curRotX = maxRotXDown;
							}
						}
						else
						{
							// Landing resets pitch, upward speed and the lerp clock, so the next
							// hop starts from the same values as the first.
							pos.y = tempMinYPos;
							curRotX = 0;
							curVelY = 0.55f;
							elapsedTime = 0;
							amtSpacesToMove--;

							// With spaces left, SetJumpTarget with firstRun false advances
							// jumpTarget one node without touching the marker count of the node
							// just left.
							if (amtSpacesToMove > 0)
							{
								SetJumpTarget(amtSpacesToMove, false);
							}
							else
							{
								// Only the final node gains a count; intermediate landings never
								// change markerAmt.
								jumpTarget.markerAmt++;

								amtSpacesToMove = 0;
								jumping = false;

								bool markIsJumping = false;
								// Checks every marker of the current player, so the end-of-move
								// work below runs only for the last of them to stop moving.
								for (int i = 0; i < Globals.Instance.curPlayer.Markers.Count; i++)
								{
									if (Globals.Instance.curPlayer.Markers[i].Jumping)
									{
										markIsJumping = true;
									}
								}

								if (!markIsJumping)
								{
									// Marker locations are sent only from the client whose own
									// player is the one taking the turn; when myPlayer is null,
									// nothing is sent.
									if (Globals.Instance.myPlayer != null)
									{
										if (Globals.Instance.myPlayer.Color == Globals.Instance.curPlayer.Color)
										{
											GameHandler.Instance.SendMarkerLocations();
										}
									}

									StartCoroutine(SoundHandler.Instance.StopFootSteps());

									// Play regular marker landing sound
									if (jumpTarget.type == Node.nodeType.EMPTY)
									{
										SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.MARKERLANDSEMPTY);
									}

									// Check if we are in tutorial
									if (SceneManager.GetActiveScene().name == "Tutorial Scene")
									{
										TutorialHandler.Instance.LoadNextStage();
									}
								}
							}
						}
					}
				}
				else
				{
					// Start-node shuffle: lerps toward the slot given to SetStartPos over twice
					// the jump time, with the same gravity and tilt as a hop. It leaves
					// amtSpacesToMove and every markerAmt unchanged.
					Vector3 newPos = Vector3.Lerp(pos, startSpaceTargPos, elapsedTime / (jumpTime * 2));
					elapsedTime += Time.deltaTime;

					pos.x = newPos.x;
					pos.z = newPos.z;
					curVelY -= deltaVelY * Time.deltaTime;

					if ((curVelY < 0) && (curVelY < -maxVelY))
					{
						curVelY = -maxVelY;
					}

					pos.y += curVelY;

					if (curVelY > 0)
					{
						if (curRotX > maxRotXUp)
						{
							float rot = rotSpeedX * Time.deltaTime;
							curRotX -= rot;
						}
						else
						{
							curRotX = maxRotXUp;
						}
					}
					else // curvelY less than 0
					{
						float tempMinYPos = 0.0f;

						// Check for empty mailbox node then set floor to 0.3
						if (jumpTarget.hasMailbox)
						{
							tempMinYPos = 0.3f;
						}

						if (pos.y > tempMinYPos)
						{
							if (curRotX < maxRotXDown)
							{
								float rot = rotSpeedX * 1.5f * Time.deltaTime;
								curRotX += rot;
							}
							else
							{
								curRotX = maxRotXDown;
							}
						}
						else
						{
							pos.y = tempMinYPos;
							curRotX = 0;
							curVelY = 0.55f;
							elapsedTime = 0;

							// Clears the shuffle state so the next SetJumpTarget runs a normal
							// hop.
							jumping = false;
							startSpaceTargPos = Vector3.zero;
							startSpacePosUpdate = false;

							bool markIsJumping = false;
							for (int i = 0; i < Globals.Instance.curPlayer.Markers.Count; i++)
							{
								if (Globals.Instance.curPlayer.Markers[i].Jumping)
								{
									markIsJumping = true;
								}
							}

							if (!markIsJumping)
							{
								if (Globals.Instance.myPlayer != null && Globals.Instance.myPlayer.Color == Globals.Instance.curPlayer.Color)
								{
									GameHandler.Instance.SendMarkerLocations();
								}

								StartCoroutine(SoundHandler.Instance.StopFootSteps());

								// Play regular marker landing sound
								if (jumpTarget.type == Node.nodeType.EMPTY)
								{
									SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.MARKERLANDSEMPTY);
								}
							}
						}
					}
				}

				transform.rotation = Quaternion.Euler(new Vector3(curRotX, curRotY, 0));
			}
			else // Mail Truck marker
			{
				// Truck branch: the target keeps the truck's own height, so the distance check
				// below measures horizontal distance only.
				Vector3 target = curDrivingTarget.transform.position;
				target.y = pos.y;

				// SetDriveTarget set driveTime to 2.5 seconds per space, but elapsedTime restarts
				// at every waypoint and the lerp starts from the current position.
				Vector3 newPos = Vector3.Lerp(pos, target, elapsedTime / driveTime);
				elapsedTime += Time.deltaTime;

				pos.x = newPos.x;
				pos.z = newPos.z;

				// The truck arrives when it is within 0.1 units of the waypoint or when the
				// 5-second countdown runs out, whichever comes first.
				if ((Vector3.Distance(pos, target) < 0.1f) || timeOut <= 0)
				{
					if(timeOut <= 0)
					{
						timeOut = MAXTIMEOUT;
					}					

					curRotX = 0;
					curVelY = 0.55f;
					elapsedTime = 0;
					// Counts per waypoint rather than per board space; the final branch sets it to
					// 0 anyway.
					amtSpacesToMove--;

					// With waypoints left, the view may rotate at this one before the next
					// waypoint is taken and the countdown restarts.
					if (drivingTargets.Count > 0)
					{
						// Rotated at first node and inbetween start node
						if(travelPlan == travelType.GRANDTOUR)
						{
							// Parses the waypoint's index from its name after the four-character
							// prefix, so "Node5" gives 5.
							int objectChildInt = Convert.ToInt32(curDrivingTarget.gameObject.name.Remove(0, 4));

							// GRANDTOUR rotates the view at every EXTRAPLAYER Node5. It uses the
							// SwitchView on GameHandler, or on TutorialHandler in the tutorial
							// scene.
							if(curDrivingTarget.type == Node.nodeType.EXTRAPLAYER && objectChildInt == 5)
							{
								if(SceneManager.GetActiveScene().name != "Tutorial Scene")
								{
									GameObject.Find("GameHandler").GetComponent<SwitchView>().RotateView(false, true);
								}
								else
								{
									GameObject.Find("TutorialHandler").GetComponent<SwitchView>().RotateView(false, true);
								}
							}
						}
						// First time skip start node and jackpor's outside node
						else if(travelPlan == travelType.TOUR)
						{
							int objectChildInt = Convert.ToInt32(curDrivingTarget.gameObject.name.Remove(0, 4));

							// TOUR rotates at an EXTRAPLAYER Node5 only on alternate arrivals,
							// tracked by skipExPlayerRot, and rotates with a first argument of
							// true at a JACKPOT Node10.
							if (curDrivingTarget.type == Node.nodeType.EXTRAPLAYER && objectChildInt == 5)
							{
								if(!skipExPlayerRot)
								{
									if (SceneManager.GetActiveScene().name != "Tutorial Scene")
									{
										GameObject.Find("GameHandler").GetComponent<SwitchView>().RotateView(false, true);
									}
									else
									{
										GameObject.Find("TutorialHandler").GetComponent<SwitchView>().RotateView(false, true);
									}

									skipExPlayerRot = true;
								}
								else
								{
									skipExPlayerRot = false;
								}
							}
							else if (curDrivingTarget.type == Node.nodeType.JACKPOT && objectChildInt == 10)
							{
								if (SceneManager.GetActiveScene().name != "Tutorial Scene")
								{
									GameObject.Find("GameHandler").GetComponent<SwitchView>().RotateView(true, true);
								}
								else
								{
									GameObject.Find("TutorialHandler").GetComponent<SwitchView>().RotateView(true, true);
								}
							}
						}
						// First time skip start node and rotate to first node incoming and longer way
						else if(travelPlan == travelType.ALTTOUR)
						{
							// ALTTOUR rotates at a JACKPOT Node10. It also rotates at an
							// EXTRAPLAYER Node5, but only when that node sits under a different
							// parent from the current player's NodesParent, and again only on
							// alternate arrivals.
							int objectChildInt = Convert.ToInt32(curDrivingTarget.gameObject.name.Remove(0, 4));

							if (curDrivingTarget.type == Node.nodeType.JACKPOT && objectChildInt == 10)
							{
								if (SceneManager.GetActiveScene().name != "Tutorial Scene")
								{
									GameObject.Find("GameHandler").GetComponent<SwitchView>().RotateView(true, true);
								}
								else
								{
									GameObject.Find("TutorialHandler").GetComponent<SwitchView>().RotateView(true, true);
								}
							}
							else if(curDrivingTarget.type == Node.nodeType.EXTRAPLAYER && objectChildInt == 5 && Globals.Instance.curPlayer.NodesParent.name != curDrivingTarget.gameObject.transform.parent.name)
							{
								if (!skipExPlayerRot)
								{
									if (SceneManager.GetActiveScene().name != "Tutorial Scene")
									{
										GameObject.Find("GameHandler").GetComponent<SwitchView>().RotateView(false, true);
									}
									else
									{
										GameObject.Find("TutorialHandler").GetComponent<SwitchView>().RotateView(false, true);
									}

									skipExPlayerRot = true;
								}
								else
								{
									skipExPlayerRot = false;
								}
							}
						}

						curDrivingTarget = drivingTargets.Dequeue();
						timeOut = MAXTIMEOUT;
					}
					else
					{
						// At the destination, only the final node gains a count, and the truck
						// state is cleared so the piece goes back to being a hopping marker
						// (isVehicle false).
						curDrivingTarget.markerAmt++;

						amtSpacesToMove = 0;
						jumping = false;
						isVehicle = false;
						curDrivingTarget = null;
						drivingTargets.Clear();

						if(SceneManager.GetActiveScene().name != "Tutorial Scene")
						{
							// Outside the tutorial, only the client whose own player is taking the
							// turn reports the landing. It passes the destination index parsed
							// from jumpTarget, which SetDriveTarget already advanced to the end
							// node.
							if(Globals.Instance.myPlayer.Color == Globals.Instance.curPlayer.Color)
							{
								int endNodeNum = int.Parse(jumpTarget.name.Substring(4));

								GameServerController.Instance.CheckMailTruckLanded(endNodeNum);
							}
						}
						else
						{
							TutorialHandler.Instance.LoadNextStage();
						}

						if(jumpTarget.type == Node.nodeType.MAILBOX)
						{
							SoundHandler.Instance.PlayMailboxHitSound(3);
						}
						else if(jumpTarget.type == Node.nodeType.EMPTY)
						{
							SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.MARKERLANDSEMPTY);
						}
					}

					// Each arrival dequeues the heading queued together with the waypoint just
					// reached, keeping truckCurRotY in step with drivingTargets.
					transform.rotation = Quaternion.Euler(new Vector3(curRotX, truckCurRotY.Dequeue(), 0));
				}
			}
			
			// Writes the accumulated position once per frame, for both the hop and the truck.
			transform.position = pos;
		}
	}

	/// <summary>
	/// Starts or continues a hop sequence: each call aims jumpTarget one node ahead, and Update
	/// calls it again on every landing until amtSpacesToMove reaches 0. Only the first call
	/// (firstRun true) releases the departure node's count and triggers the start-node reshuffle.
	/// </summary>
	public void SetJumpTarget(int amtOfSpaces, bool firstRun = true)
	{
        // With 0 spaces nothing is set, so jumping stays false and Update leaves the marker still.
        if (amtOfSpaces == 0)
        {
            // Doesn't work when you put marker on your own start
            return;
        }

		int nodeNum = -1;

		if(firstRun)
		{
			nodeNum = int.Parse(jumpTarget.gameObject.name.Substring(4));
		}

		// Restarts the hop from wherever the marker is now.
		pos = transform.position;
		amtSpacesToMove = amtOfSpaces;
		jumping = true;
		Node prevTarget = jumpTarget;
		timeOut = MAXTIMEOUT;

		// Set regular non marker movement
		if(jumpTarget.type != Node.nodeType.EMPTY)
		{
			// Leaving a non-EMPTY node takes its nextNode, or its rightNode when it has none, and
			// faces along that node's turnRotation. Leaving an EMPTY node follows nextNode and
			// keeps the previous heading.
			if(jumpTarget.nextNode != null)
			{
				curRotY = jumpTarget.turnRotation;
				jumpTarget = jumpTarget.nextNode;
			}
			else
			{
				curRotY = jumpTarget.turnRotation;
				jumpTarget = jumpTarget.rightNode;
			}
		}
		else
		{
			jumpTarget = jumpTarget.nextNode;
		}

		// Update marker amount on previous target
		if(firstRun)
		{
			// Decrements only a positive count, so it never drops below 0. Leaving Node0 then lets
			// the markers still waiting there close the gap.
			if(prevTarget.markerAmt > 0)
			{
				prevTarget.markerAmt--;

				if(prevTarget.gameObject.name.Substring(4) == "0")
				{
					CheckAndHandleStartMarkers(prevTarget);
				}
			}

			// A pending start-node shuffle is dropped because this marker is now leaving.
			if(startSpacePosUpdate)
			{
				startSpacePosUpdate = false;
			}
		}
	}

	/// <summary>
	/// Builds the whole truck route up front by calling itself once per space. Each call advances
	/// jumpTarget one node and queues START, EXTRAPLAYER and JACKPOT nodes as waypoints; the call
	/// with 1 space left queues the destination, and the call with 0 pops the first waypoint into
	/// curDrivingTarget. For amtOfSpaces 3, the calls run with 3, 2, 1 and 0, and driveTime is 0.5
	/// * 5 * 3 = 7.5 seconds.
	/// </summary>
	public void SetDriveTarget(int amtOfSpaces, bool firstRun = true)
	{
		// Truck headings are node rotations plus 90 degrees, whereas a hop uses turnRotation as it
		// is.
		int extraRot = 90;

		if(amtOfSpaces == 0)
		{
			curDrivingTarget = drivingTargets.Dequeue();
			return;
		}

		int nodeNum = -1;

		if(firstRun)
		{
			isVehicle = true;
			driveTime = jumpTime * 5 * amtOfSpaces;
			nodeNum = int.Parse(jumpTarget.gameObject.name.Substring(4));
		}

		pos = transform.position;
		amtSpacesToMove = amtOfSpaces;
		jumping = true;
		timeOut = MAXTIMEOUT;
		Node prevTarget = jumpTarget;

		if(jumpTarget.type != Node.nodeType.EMPTY)
		{
			// A special node is queued only when the previous non-EMPTY node was not. Otherwise
			// the flag is cleared and this node is passed over. addTruckRotY makes the heading
			// computed in this same call be queued with it.
			if(!previouslyAddedNode)
			{
				if(jumpTarget.type == Node.nodeType.START || jumpTarget.type == Node.nodeType.EXTRAPLAYER || jumpTarget.type == Node.nodeType.JACKPOT)
				{
					drivingTargets.Enqueue(jumpTarget);
					previouslyAddedNode = true;

					addTruckRotY = true;
				}
			}
			else
			{
				previouslyAddedNode = false;
			}

			// Prefers nextNode; at a node without one, travelPlan picks the branch.
			if(jumpTarget.nextNode != null)
			{	
				curRotY = jumpTarget.turnRotation + extraRot;
				jumpTarget = jumpTarget.nextNode;
			}
			else
			{
				if(travelPlan == travelType.GRANDTOUR)
				{
					curRotY = jumpTarget.straightRotation + extraRot;
					jumpTarget = jumpTarget.straightNode;
				}
				else if(travelPlan == travelType.TOUR)
				{
					// What is my color??
					switch (Globals.Instance.curPlayer.Color.ToString().ToLower())
					{
						// The switch matches the colour enum's lower-case name. The heading
						// changes only when the chosen link leads to Node6; otherwise the truck
						// keeps the heading from an earlier node.
						case "navy":
							if (jumpTarget.navyNorm.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.navyNorm;
							break;
						case "cyan":
							if (jumpTarget.cyanNorm.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.cyanNorm;
							break;
						case "red":
							if (jumpTarget.redNorm.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.redNorm;
							break;
						case "silver":
							if (jumpTarget.silverNorm.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.silverNorm;
							break;
					}
				}
				else if(travelPlan == travelType.ALTTOUR)
				{
					// What is my color??
					switch (Globals.Instance.curPlayer.Color.ToString().ToLower())
					{
						case "navy":
							if (jumpTarget.navyAlt.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.navyAlt;
							break;
						case "cyan":
							if (jumpTarget.cyanAlt.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.cyanAlt;
							break;
						case "red":
							if (jumpTarget.redAlt.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.redAlt;
							break;
						case "silver":
							if (jumpTarget.silverAlt.name == "Node6")
							{
								curRotY = jumpTarget.turnRotation + extraRot;
							}

							jumpTarget = jumpTarget.silverAlt;
							break;
					}
				}
				else
				{
					// NORMAL takes rightNode, as a hop does.
					curRotY = jumpTarget.turnRotation + extraRot;
					jumpTarget = jumpTarget.rightNode;
				}
			}

			if(addTruckRotY)
			{
				truckCurRotY.Enqueue(curRotY);
				addTruckRotY = false;
			}
		}
		else
		{
			// EMPTY nodes just follow nextNode, with no waypoint and no change of heading.
			jumpTarget = jumpTarget.nextNode;
		}
		
		if(firstRun)
		{
			// Only the first call releases the departure node, never below 0; unlike
			// SetJumpTarget, no start-node reshuffle follows.
			if(prevTarget.markerAmt > 0)
			{
				prevTarget.markerAmt--;
			}
		}

		// With one space left, the node just reached is the destination, so it becomes the last
		// waypoint together with the current heading.
		if((amtOfSpaces - 1) == 0)
		{
			drivingTargets.Enqueue(jumpTarget);
			truckCurRotY.Enqueue(curRotY);
		}

		// The recursion depth equals amtOfSpaces.
		SetDriveTarget(amtOfSpaces - 1, false);
	}

	/// <summary>
	/// Read in Update across all of the current player's markers, to tell whether any of them is
	/// still moving.
	/// </summary>
	public bool Jumping
	{
		get
		{
			return jumping;
		}
		private set
		{

		}
	}

	/// <summary>
	/// Read by CheckAndHandleStartMarkers on sibling markers to find those standing on Node0.
	/// </summary>
	public Node JumpTarget
	{
		get
		{
			return jumpTarget;
		}
		set
		{
			jumpTarget = value;
		}
	}

	/// <summary>
	/// Set by SetStartPos to switch Update to a short slide toward startSpaceTargPos instead of a
	/// hop.
	/// </summary>
	bool startSpacePosUpdate = false;
	Vector3 startSpaceTargPos = Vector3.zero;

	/// <summary>
	/// Gives this marker a new resting slot on its start node, which Update reaches over 1 second;
	/// jumpTarget stays on Node0.
	/// </summary>
	void SetStartPos(Vector3 pos)
	{
		startSpacePosUpdate = true;
		startSpaceTargPos = pos;
		jumping = true;
	}

	/// <summary>
	/// Rearranges the current player's markers resting on Node0 after one of them has left. Three
	/// slots lie 0, 2 and 4 units from the node along the colour's axis. Occupied slots are struck
	/// out, and each marker further out than the first free slot moves into it. For navy with the
	/// node at z 10, the slots are 10, 8 and 6; markers at 8 and 6 leave 10 free, so the 8 marker
	/// moves to 10 and the 6 marker then moves to 8.
	/// </summary>
	void CheckAndHandleStartMarkers(Node curNode)
	{
		string currColor = Globals.Instance.curPlayer.Color.ToString();
		GameObject markerParent = Globals.Instance.curPlayer.MarkersParent;
		List<Vector3> nodePositions = new List<Vector3>();

		for (int i = 0; i < 3; i++)
		{
			Vector3 targetPos = curNode.transform.position;

			switch (currColor.ToLower())
			{
				case "navy":
					targetPos.z -= 2f * i;
					break;
				case "cyan":
					targetPos.x -= 2f * i;
					break;
				case "red":
					targetPos.z += 2f * i;
					break;
				case "silver":
					targetPos.x += 2f * i;
					break;
			}

			nodePositions.Add(targetPos);
		}

		List<GameObject> posMovedMarkers = new List<GameObject>();

		for (int i = 0; i < markerParent.transform.childCount; i++)
		{
			GameObject child = markerParent.transform.GetChild(i).gameObject;

			string jumpTargName = child.GetComponent<Marker>().JumpTarget.name;
			int jumpTargetInt = int.Parse(jumpTargName.Substring(4));

			// Only markers whose JumpTarget is Node0 and that have no spaces left count as
			// waiting; the marker that just left already points past Node0.
			if (jumpTargetInt == 0 && child.GetComponent<Marker>().amtSpacesToMove == 0)
			{
				// Loop through node positions and check if we are there already and filter list
				for (int j = 0; j < nodePositions.Count; j++)
				{
					// Tolerance
					float posTolerance = 0.5f;
					// breakMainLoop stops at the first matching slot, so each waiting marker
					// strikes out at most one slot, comparing only the colour's axis.
					bool breakMainLoop = false;

					switch (currColor.ToLower())
					{
						case "navy":
							if (Mathf.Abs(child.transform.position.z - nodePositions[j].z) < posTolerance)
							{
								nodePositions.RemoveAt(j);
								breakMainLoop = true;
							}
							break;
						case "cyan":
							if (Mathf.Abs(child.transform.position.x - nodePositions[j].x) < posTolerance)
							{
								nodePositions.RemoveAt(j);
								breakMainLoop = true;
							}
							break;
						case "red":
							if (Mathf.Abs(child.transform.position.z - nodePositions[j].z) < posTolerance)
							{
								nodePositions.RemoveAt(j);
								breakMainLoop = true;
							}
							break;
						case "silver":
							if (Mathf.Abs(child.transform.position.x - nodePositions[j].x) < posTolerance)
							{
								nodePositions.RemoveAt(j);
								breakMainLoop = true;
							}
							break;
					}

					if (breakMainLoop)
					{
						break;
					}
				}

				posMovedMarkers.Add(child);
			}
		}

		// Sort list of posMovedMarkers
		for (int i = 0; i < posMovedMarkers.Count; i++)
		{
			// Exchange sort that puts the markers nearest the node first: descending z for navy,
			// descending x for cyan, ascending z for red and ascending x for silver, matching the
			// direction in which the slots run.
			for (int j = i + 1; j < posMovedMarkers.Count; j++)
			{
				switch (currColor.ToLower())
				{
					case "navy":
						if (posMovedMarkers[i].transform.position.z < posMovedMarkers[j].transform.position.z)
						{
							GameObject temp = posMovedMarkers[i];
							posMovedMarkers[i] = posMovedMarkers[j];
							posMovedMarkers[j] = temp;
						}
						break;
					case "cyan":
						if (posMovedMarkers[i].transform.position.x < posMovedMarkers[j].transform.position.x)
						{
							GameObject temp = posMovedMarkers[i];
							posMovedMarkers[i] = posMovedMarkers[j];
							posMovedMarkers[j] = temp;
						}
						break;
					case "red":
						if (posMovedMarkers[i].transform.position.z > posMovedMarkers[j].transform.position.z)
						{
							GameObject temp = posMovedMarkers[i];
							posMovedMarkers[i] = posMovedMarkers[j];
							posMovedMarkers[j] = temp;
						}
						break;
					case "silver":
						if (posMovedMarkers[i].transform.position.x > posMovedMarkers[j].transform.position.x)
						{
							GameObject temp = posMovedMarkers[i];
							posMovedMarkers[i] = posMovedMarkers[j];
							posMovedMarkers[j] = temp;
						}
						break;
				}
			}
		}

		// Set positions left to first start position
		for (int i = 0; i < posMovedMarkers.Count; i++)
		{
			// Only a marker further from the node than the first free slot moves. The spot it
			// vacates then becomes the free slot, so the line closes up one step at a time.
			switch (currColor.ToLower())
			{
				case "navy":
					if (posMovedMarkers[i].transform.position.z < nodePositions[0].z)
					{
						Vector3 temp = posMovedMarkers[i].transform.position;
						posMovedMarkers[i].GetComponent<Marker>().SetStartPos(nodePositions[0]);
						nodePositions[0] = temp;
					}
					break;
				case "cyan":
					if (posMovedMarkers[i].transform.position.x < nodePositions[0].x)
					{
						Vector3 temp = posMovedMarkers[i].transform.position;
						posMovedMarkers[i].GetComponent<Marker>().SetStartPos(nodePositions[0]);
						nodePositions[0] = temp;
					}
					break;
				case "red":
					if (posMovedMarkers[i].transform.position.z > nodePositions[0].z)
					{
						Vector3 temp = posMovedMarkers[i].transform.position;
						posMovedMarkers[i].GetComponent<Marker>().SetStartPos(nodePositions[0]);
						nodePositions[0] = temp;
					}
					break;
				case "silver":
					if (posMovedMarkers[i].transform.position.x > nodePositions[0].x)
					{
						Vector3 temp = posMovedMarkers[i].transform.position;
						posMovedMarkers[i].GetComponent<Marker>().SetStartPos(nodePositions[0]);
						nodePositions[0] = temp;
					}
					break;
			}
		}
	}
}
