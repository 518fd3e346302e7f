/*
 * Builds the starting layout of a level into the map grid, chosen by m_filename, the game mode,
 * m_moveByTiled and c_type. When m_filename is "newMap" it makes a blank editor map. When the game
 * mode is 2 it runs one of two random generators: a tile cave built around a key route, or a 3×3
 * grid of rooms. Otherwise c_type picks one of two fixed layouts. The generators first work on
 * local string grids of tile tags, and they use the FindWayScript component's R grid and FindWay
 * to test and carve connections. They then call clearMap and write every cell through putItemAt,
 * and add per-cell settings with configSet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using LitJson;


public partial class AutoMapShowScript : MonoBehaviour {

	/// <summary>
	/// c_type is read only on the final path, when m_filename is not "newMap" and the game mode is
	/// not 2. Only that path reaches updateGridInfo at the end, because every other path returns
	/// first.
	/// </summary>
	public void loadDefMap(int c_type)
	{
		// The blank map keeps the current m_width and m_height. It has a one-cell ring of "ga"
		// around an interior of "f" floor.
		if(m_filename=="newMap")
		{
			m_gameMode=GDataClassScript.Instance.m_gameMode;

			int layWidth=m_width;
			int layHeight=m_height;
			string [,]gridtype =new string[layWidth,layHeight];
			
			int [,]gridMain =new int[layWidth,layHeight];
			
			string [,]gridbottom =new string[layWidth,layHeight];

			// Only the current game "tankGame" gets the "tank" color. Every other game uses "n".
			if(GDataClassScript.Instance.m_curGame=="tankGame")
			{
				m_mapColor="tank";
			}
			else
			{
				m_mapColor="n";
			}
			for(int a=0;a<layWidth;a++)
			{
				for(int b=0;b<layHeight;b++)
				{
					gridtype[a,b] = "ga";
					gridMain[a,b]=0;
				}				
			}
			
			// The interior runs from 1 to size-2 on both axes. For a width of 20 that is columns
			// 1..18, so columns 0 and 19 stay "ga".
			for(int a=1;a<layWidth-1;a++)
			{
				for(int b=1;b<layHeight-1;b++)
				{
					gridtype[a,b] = "f";
				}
				
			}
			
			// Cave and player sit two columns apart on the middle row. With a 20×10 map the cave
			// is at (9,5) and the player at (11,5).
			gridtype[layWidth/2 -1,layHeight/2]="cave";
			gridtype[layWidth/2 +1,layHeight/2]="player";
			
			m_width = layWidth;
			m_height = layHeight;
			
			// clearMap runs after the width and height are set and before any putItemAt, so the
			// placement pass writes into an empty map of the new size.
			clearMap(false);

			
			// Floor goes on layer 2 and every other tag on layer 0. Any tag except cave, f and ga
			// also gets an "f" under it on layer 2, so the player cell still has floor.
			for (int a = 0; a < m_width; ++a)
			{
				
				for (int b = m_height -1; b >= 0; --b)
				{
					if(gridtype[a,b]=="f")
					{
						putItemAt(a,b,gridtype[a,b],2);
					}
					else
					{
						putItemAt(a,b,gridtype[a,b],0);
					}
					if(gridtype[a,b]!="cave" && gridtype[a,b]!="f" && gridtype[a,b]!="ga")
					{
						putItemAt(a,b,"f",2);
					}
					
				}
				
			}
			
			// Two "la" items go on the top row, three cells in from each side.
			putItemAt(3,m_height-1,"la",0);
			putItemAt(m_width-3,m_height-1,"la",0);
			return;

		}
		else
		{

		if(m_gameMode== 2)
		{

			if(m_moveByTiled)
			{

					m_mapColor="default";
					// The color comes from the scene depth. Depth 15, for example, is not below 10
					// but is below 20, so it gives "themeB".
					if(GDataClassScript.Instance.m_sceneDetph< 10)
					{
						m_mapColor="n";
					}
					else if(GDataClassScript.Instance.m_sceneDetph< 20)
					{
						m_mapColor="themeB";
					}
					else
					{
						m_mapColor="themeC";
					}
					int layWidth=Random.Range(30,40);
									int layHeight=Random.Range(20,30);
					// The fixed size of 30×19 replaces the random draws above. Depths that divide
					// by 5, including 0, get a small 10×8 room instead.
					layWidth= 30;
					layHeight= 19;
									if(GDataClassScript.Instance.m_sceneDetph %5==0)
									{
										layWidth=10;
										layHeight=8;
									}
									string [,]gridtype =new string[layWidth,layHeight];
				
									int [,]gridMain =new int[layWidth,layHeight];
				
									string [,]gridbottom =new string[layWidth,layHeight];
				
									for(int a=0;a<layWidth;a++)
									{
										for(int b=0;b<layHeight;b++)
										{
											gridtype[a,b] = "ga";
											gridMain[a,b]=0;
										}				
									}

				if(GDataClassScript.Instance.m_sceneDetph %5==0)
				{
					// A save-point level stores its depth in PlayerPrefs under the key "detph".
					PlayerPrefs.SetInt("detph",GDataClassScript.Instance.m_sceneDetph);
					for(int a=1;a<layWidth-1;a++)
					{
						for(int b=1;b<layHeight-1;b++)
						{
							gridtype[a,b] = "f";
						}
						
					}
					// In the 10×8 room this puts the reward at (5,5), the cave at (4,4) and the
					// player at (6,4).
					gridtype[layWidth/2,layHeight/2 +1]="b_reward";
					gridtype[layWidth/2 -1,layHeight/2]="cave";
					gridtype[layWidth/2 +1,layHeight/2]="player";
					
					m_width = layWidth;
					m_height = layHeight;
					
					clearMap(false);
					
					for (int a = 0; a < m_width; ++a)
					{
						
						for (int b = m_height -1; b >= 0; --b)
						{
							
							if(gridtype[a,b]=="f")
							{
								putItemAt(a,b,gridtype[a,b],2);
							}
							else
							{
								putItemAt(a,b,gridtype[a,b],0);
							}
							if(gridtype[a,b]!="cave" && gridtype[a,b]!="f" && gridtype[a,b]!="ga")
							{
								putItemAt(a,b,"f",2);
							}
							
						}
						
					}
					putItemAt(3,m_height-1,"la",0);
					putItemAt(m_width-3,m_height-1,"la",0);

					// After the note this level ends here, using the same placement pass as the
					// blank map.
					GDataClassScript.Instance.showSceneNote("Save Point");
					return;
				}
				else
				{
					GDataClassScript.Instance.showSceneNote("Find the key");
				}
									int cavex=0;
									int cavey=0;
									int beginx=0;
									int beginy=0;
									List<JsonData> route = new List<JsonData>();
									// Ten random floor points form the route. Unity's integer
									// Random.Range excludes its maximum, so x runs from 1 to
									// layWidth-3. The first point becomes the begin point and the
									// tenth the cave point. Points may repeat.
									for(int a=0;a<10;a++)
									{
										int x=Random.Range(1,layWidth-2);
										int y=Random.Range(1,layHeight-2);
										if(a==0)
										{
											beginx=x;
											beginy=y;
										}
										if(a==9)
										{
											cavex=x;
											cavey=y;
										}
										gridtype[x,y]="f";
										JsonData d = new JsonData();
										d["x"]=x;
										d["y"]=y;
										route.Add(d);
									}

									// At most six repair passes widen the floor so that cells can
									// reach the begin point. A pass that changes nothing ends the
									// loop early.
									int ijk=0;
									int changes=0;
									FindWayScript fws =this.GetComponent<FindWayScript>();

									while(ijk++ <6)
									{
										// Each pass tests against a snapshot of gridtype in
										// gridbottom. Floor added during a pass is therefore only
										// seen by the next pass.
										for(int a=0;a<layWidth;a++)
										{
											for(int b=0;b<layHeight;b++)
											{
												gridbottom[a,b]=gridtype[a,b];
											}	
										}
										for(int a=0;a<layWidth;a++)
										{
											for(int b=0;b<layHeight;b++)
											{
												if(gridtype[a,b]=="f")
												{
													gridMain[a,b]=1;
												}
												else
												{
													gridMain[a,b]=0;
												}
											}	
										}

										changes=0;
										
										for(int a=1;a<layWidth-1 && ijk <100;a++)
										{
											for(int b=1;b<layHeight-1 && ijk <100;b++)
											{
												// Only interior floor cells for which testTiledCount
												// reports more than zero "f" neighbours are tested.
												if(gridbottom[a,b]=="f" && gridMain[a,b]!=0 && testTiledCount(gridbottom,a,b,layWidth,layHeight,"f")>0)
												{
													// R is rebuilt for every tested cell from the
													// snapshot and indexed [y,x]. A floor cell is 1 and
													// anything else is 0.
													fws.R=new byte[layHeight,layWidth];
													fws.m_width=layWidth;
													fws.m_height=layHeight;
													for(int i=0;i<fws.m_width;i++)
													{
														for (int j=0;j<fws.m_height;j++)
														{
															if(gridbottom[i,(j)]=="f")
															{
																fws.R[j,i]=1;
															}
															else
															{
																fws.R[j,i]=0;
															}
														}
													}
										Point begin=new Point();
										begin.x=a;
										begin.y=b;
										Point end=new Point();
										end.x=(beginx);
										end.y=(beginy);
										// When the tested cell is the begin point itself, the
										// search starts from the cave point instead.
										if( begin.x==end.x && begin.y==end.y)
										{
											begin.x=cavex;
											begin.y=cavey;
										}
										// If FindWay returns null, one non-floor neighbour of the
										// cell is opened. The order tried is b-1, then a+1, then
										// b+1, then a-1, and only inside the interior.
										if(fws.FindWay(begin,end)==null)
										{

											if(b-1>=1 && (gridbottom[a,b-1] !="f"))
											{
												gridtype[a,b-1]="f";
												changes=1;
											}
											else if(a+1< layWidth-1 && (gridbottom[a+1,b] !="f"))
											{
												gridtype[a+1,b]="f";
												changes=1;
											}
											else if(b +1<layHeight-1 && (gridbottom[a,b+1] !="f"))
											{
												gridtype[a,b+1]="f";
												changes=1;
											}
											else if(a-1>=1 && (gridbottom[a-1,b] !="f"))
											{
												gridtype[a-1,b]="f";
												changes=1;
											}
										}

												}
												
											}
											
										}
										
										// Setting ijk far above 6 stops the while loop once a pass
										// has opened nothing.
										Debug.Log("map: "+ijk+" "+changes);
										if(changes==0)
										{
											ijk=1000000;
										}
									}
				// Each pair of consecutive route points is then joined on a fully open R grid.
				// Cells that FindWay leaves at 3 become floor, so all ten points end up linked
				// whatever the repair passes did.
				for(int ijkl=0;ijkl<route.Count-1;ijkl++)
				{
					for(int x=0;x<layWidth;x++)
					{
						for(int y=0;y<layHeight;y++)
						{
							fws.R[y,x]=1;
						}
					}
					JsonData d1=route[ijkl];
					JsonData d2=route[ijkl+1];
					Point begin=new Point();
					begin.x=(int)d1["x"];
					begin.y=(int)d1["y"];
					Point end=new Point();
					end.x=(int)d2["x"];
					end.y=(int)d2["y"];
					fws.FindWay(begin,end);
					for(int x=0;x<layWidth;x++)
					{
						for(int y=0;y<layHeight;y++)
						{
							if(fws.R[y,x]==3)
							{
								gridtype[x,y]="f";
							}
						}
					}
				}
									
									// The last route point holds the player and the first holds
									// the locked cave.
									gridtype[cavex,cavey]="player";
									gridtype[beginx,beginy]="caveLocked";

									// Each interior floor cell is matched by the exact f/ga
									// pattern of its four neighbours, read through getTagFromArr
									// with "ga" as the default. The patterns differ, so a cell
									// adds at most one entry. For example, f on both sides with ga
									// above and below gives "lr". A neighbour holding another tag,
									// such as "player", matches neither f nor ga.
									List<JsonData> ps = new List<JsonData>();
									for(int a=1;a<layWidth-1;a++)
									{
										for(int b=1;b<layHeight-1;b++)
										{
											if(gridtype[a,b]!="f")
											{
												continue;
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga"  
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga")=="ga"   
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="r";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga")=="ga"   
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="l";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="t";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga")=="ga" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="b";
												ps.Add(j);
											}

											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga") =="f"        
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga") =="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="tb";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f"
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga")=="ga" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga" )
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="lr";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga" ) =="f"      
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_r";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga"
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga" ) =="f"       
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga") =="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_l";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f"
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga" ) =="ga"     
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga") =="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_t";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga" ) =="f"        
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_b";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga" ) =="ga"     
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga") =="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_tl";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga" ) =="ga"     
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga") =="f")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_tr";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="ga" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga") =="f"        
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_br";
												ps.Add(j);
											}
											if(getTagFromArr(gridtype,layWidth,layHeight,a+1,b,"ga")=="f" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a-1,b,"ga")=="ga" 
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b+1,"ga") =="f"        
											   && getTagFromArr(gridtype,layWidth,layHeight,a,b-1,"ga")=="ga")
											{
												JsonData j=new JsonData();
												j["x"]=a;
												j["y"]=b;
												j["type"]="ga_bl";
												ps.Add(j);
											}
											
										}
										
									}

									// The cave level is written with the same placement pass as
									// the blank map, except that "caveLocked" takes the place of
									// "cave" as the tag placed without floor.
									m_width = layWidth;
									m_height = layHeight;
									
									clearMap(false);
					
										for (int a = 0; a < m_width; ++a)
										{
											
											for (int b = m_height -1; b >= 0; --b)
											{
												
												if(gridtype[a,b]=="f")
												{
													putItemAt(a,b,gridtype[a,b],2);
												}
												else
												{
													putItemAt(a,b,gridtype[a,b],0);
												}
												if(gridtype[a,b]!="caveLocked" && gridtype[a,b]!="f" && gridtype[a,b]!="ga")
												{
													putItemAt(a,b,"f",2);
												}
												
											}
											
										}
				// Route points at indexes 1..Count-2 are checkpoints, skipping any that coincide
				// with the cave or begin point. Marking one "l" in gridtype keeps the later
				// floor-only placements off it.
				if(route.Count>0)
				{
					for(int ijlk=1;ijlk<route.Count-1;ijlk++)
					{
						JsonData d=route[ijlk];
						if((int)d["x"]==cavex && (int)d["y"]==cavey)
						{
							continue;
						}
						if((int)d["x"]==beginx && (int)d["y"]==beginy)
						{
							continue;
						}
						JsonData j=new JsonData();
						j["x"]=(int)d["x"]-0;
						j["y"]=(int)d["y"]-0;
						j["type"]="c";
						gridtype[(int)d["x"],(int)d["y"]]="l";
						//get all around is f
						if(getTagFromArr(gridtype,layWidth,layHeight,(int)d["x"]-1,(int)d["y"],"ga")=="f" 
						   && getTagFromArr(gridtype,layWidth,layHeight,(int)d["x"]+1,(int)d["y"],"ga")=="f"
						   && getTagFromArr(gridtype,layWidth,layHeight,(int)d["x"],(int)d["y"]-1,"ga" ) =="f"   
						   && getTagFromArr(gridtype,layWidth,layHeight,(int)d["x"],(int)d["y"]+1,"ga") =="f")
						{
										// At depths 9..17 a reward is placed only when
										// Random.Range(1,10) gives 1..4, which is 4 of its 9
										// values. At depths 19..47 it is always placed. Depth 18
										// gets neither.
										if(GDataClassScript.Instance.m_sceneDetph>8 && GDataClassScript.Instance.m_sceneDetph<18 && Random.Range(1,10)<5)
										{
											putItemAt((int)d["x"],(int)d["y"],"sceneReward",1);
											putEnemyToReward(gridtype,layWidth,layHeight,(int)d["x"],(int)d["y"],"sceneReward");
											
										}
										if(GDataClassScript.Instance.m_sceneDetph>18 && GDataClassScript.Instance.m_sceneDetph<48)
										{
											putItemAt((int)d["x"],(int)d["y"],"sceneReward",1);
											putEnemyToReward(gridtype,layWidth,layHeight,(int)d["x"],(int)d["y"],"sceneReward");
											
										}
							
							// Only checkpoints with floor on all four sides join ps, as type "c".
							ps.Add(j);
						}
					}
				}
									// The next three loops draw ps entries at random without
									// removing them, so the same cell can be drawn and rewritten
									// many times. Each placed cell is marked "item" in gridtype.
									if(ps.Count>0)
									{
										// Breakable "b_tiled" blocks go only on straight corridors
										// ("tb" or "lr"), and only deeper than depth 5.
										if(GDataClassScript.Instance.m_sceneDetph>5){
										for(int a=0;a<60;a++)
										{
											
											JsonData j=ps[Random.Range(0,ps.Count-1)];
											if(j["type"].ToString()=="tb")
											{
												putItemAt((int)j["x"],(int)j["y"],"b_tiled",0);
												gridtype[(int)j["x"],(int)j["y"]]="item";
											}
											if(j["type"].ToString()=="lr")
											{
												putItemAt((int)j["x"],(int)j["y"],"b_tiled",0);
												gridtype[(int)j["x"],(int)j["y"]]="item";
											}
										}
										}
										// A cobweb on a "ga_tl" cell gets direction "1" and one on
										// a "ga_tr" cell gets direction "0".
										for(int a=0;a<160;a++)
										{
											
											JsonData j=ps[Random.Range(0,ps.Count-1)];
											if(j["type"].ToString()!=null && j["type"].ToString()== "ga_tl")
											{
												putItemAt((int)j["x"],(int)j["y"],"cobweb",0);
												configSet(m_mainLayer,(int)j["x"],(int)j["y"],"direction","1");
												gridtype[(int)j["x"],(int)j["y"]]="item";
											}
											if(j["type"].ToString()!=null && j["type"].ToString()== "ga_tr")
											{
												putItemAt((int)j["x"],(int)j["y"],"cobweb",0);
												configSet(m_mainLayer,(int)j["x"],(int)j["y"],"direction","0");
												gridtype[(int)j["x"],(int)j["y"]]="item";
											}
										}
										
										//get res
										for(int a=0;a<60;a++)
										{
											
											// These resource items go only on cells whose open
											// side is the b+1 or b-1 neighbour, that is "ga_t" or
											// "ga_b".
											JsonData j=ps[Random.Range(0,ps.Count-1)];
											if(j["type"].ToString()!=null && j["type"].ToString()== "ga_t")
											{
												putItemAt((int)j["x"],(int)j["y"],"res",0);
												gridtype[(int)j["x"],(int)j["y"]]="item";
											}
											if(j["type"].ToString()!=null && j["type"].ToString()== "ga_b")
											{
												putItemAt((int)j["x"],(int)j["y"],"res",0);
												gridtype[(int)j["x"],(int)j["y"]]="item";
											}
										}
							// This loop makes 8 to 15 draws. Draws 0–3 place "b_reward", draws 4–9
							// place chests, and later draws place "sceneReward" on layer 1. Each
							// draw also places enemies next to the item.
							int rri=Random.Range(8,16);
								for(int a=0;a<rri;a++)
								{
											JsonData j=ps[Random.Range(0,ps.Count-1)];
											if(a<4)//reward
											{
												putItemAt((int)j["x"],(int)j["y"],"b_reward",0);
												putEnemyToReward(gridtype,layWidth,layHeight,
							 (int)j["x"],(int)j["y"],"b_reward");
											}

											else if(a<10)//chest
											{
												
												putItemAt((int)j["x"],(int)j["y"],"ck",0);
												// Only the first chest, at a==4, gets a reward
												// picked from the "minHp" list for this theme, depth
												// and color.
												if(a<5){
												string lid = m_resManager.getLidByThemeAndLevelRandom(m_mapTheme,"minHp",GDataClassScript.Instance.m_sceneDetph,m_mapColor);
													// isResAddedByLid returns -1 for a lid not yet
													// registered. The lid is then added and its index
													// read back, and that index is stored as the cell's
													// "reward" string.
													int addId = isResAddedByLid(lid);
													if(addId==-1)
													{
														getOrAddResByLid(lid);
														addId = getResIndexByLid(lid);
													}
													configSet(m_mainLayer,(int)j["x"],(int)j["y"],"reward",addId.ToString());
												}
												putEnemyToReward(gridtype,layWidth,layHeight,(int)j["x"],(int)j["y"],"ck");
											}
											else
											{
												putItemAt((int)j["x"],(int)j["y"],"sceneReward",1);
												putEnemyToReward(gridtype,layWidth,layHeight,(int)j["x"],(int)j["y"],"sceneReward");
											}
											// The first "b_reward" placed has its reward set to
											// "lgrkey".
											if(a<1)
											{
												int keyId = isResAddedByLid("lgrkey");
												if(keyId==-1)
												{
													getOrAddResByLid("lgrkey");
													keyId = getResIndexByLid("lgrkey");
												}
												configSet(m_mainLayer,(int)j["x"],(int)j["y"],"reward",keyId.ToString());
											}
											gridtype[(int)j["x"],(int)j["y"]]="item";
											// Removing the drawn entry stops this loop from
											// picking the same cell twice.
											ps.Remove(j);
										}
									}

				// This scans each row from b=1 for runs of "ga" cells that sit on top of "f" at
				// b-1. rowStart holds the first column of the current run, or -1 when there is no
				// run.
				int rowStart=-1;
				for(int b=1;b<layHeight;b++)
				{
					for(int a=0;a<layWidth;a++)
					{
						bool underFloor=false;
						if(gridtype[a,b]=="ga" && gridtype[a,b-1]=="f")
						{
							if(rowStart==-1)
							{
								rowStart=a;
							}
							underFloor=true;
						}
						else
						{
							underFloor=false;
						}
						// A run is closed when a cell breaks it or the last column is reached.
						// Runs of length two or more get one "la" at their midpoint.
						if(!underFloor || a==m_width-1)
						{
							if(rowStart>-1)
							{
								if(a-rowStart>1)
								{
									// Take rowStart 4 with the run ending at a=8, a length of 4.
									// The "la" goes at column 6. Because the length is even, the
									// cell below on layer m_mainLayer+1 gets posAddrX set to minus
									// half a tile width.
									if((a-rowStart)%2==0)
									{
										putItemAt((a-rowStart)/2+rowStart,b,"la",0);
										configSet(m_mainLayer+1,(a-rowStart)/2+rowStart,b-1,"posAddrX",(m_tiledWdith/2f*-1f).ToString());
									}
									else
									{
										putItemAt((a-rowStart)/2+rowStart,b,"la",0);
									}
								}
								rowStart=-1;
							}
						}
					}
				}

				// This makes 50 random attempts, and only floor cells get "gr". The index counts
				// attempts, not placements, so fewer than 6 "e" rewards and fewer than 10
				// "sceneReward" rewards can result.
				for(int a=0;a<50;a++)
				{
					int x=Random.Range(1,layWidth-2);
					int y=Random.Range(1,layHeight-2);
					if(gridtype[x,y]=="f")
					{
						putItemAt(x,y,"gr",0);
						if(a<6)
						{
							string lid = m_resManager.getLidByThemeAndLevelRandom(m_mapTheme,"e",GDataClassScript.Instance.m_sceneDetph,m_mapColor);
							int addId = isResAddedByLid(lid);
							if(addId==-1)
							{
								getOrAddResByLid(lid);
								addId = getResIndexByLid(lid);
							}
							configSet(m_mainLayer,x,y,"reward",addId.ToString());
						}
						else if(a<16)
						{
							string lid = m_resManager.getLidByThemeAndLevelRandom(m_mapTheme,"sceneReward",GDataClassScript.Instance.m_sceneDetph,m_mapColor);
							int addId = isResAddedByLid(lid);
							if(addId==-1)
							{
								getOrAddResByLid(lid);
								addId = getResIndexByLid(lid);
							}
							configSet(m_mainLayer,x,y,"reward",addId.ToString());
						}
					}
				}

				// This makes ten more random attempts, placing "res" on layer 1 over floor cells.
				for(int a=0;a<10;a++)
				{
					int x=Random.Range(1,layWidth-2);
					int y=Random.Range(1,layHeight-2);
					if(gridtype[x,y]=="f")
					{
						putItemAt(x,y,"res",1);
					}
				}
			}
			else
			{
				m_mapTheme="sfGame";
				// The room grid uses these values: 0 for an empty room, 1 for the start, 2 for the
				// farthest room, 5 and 6 for two other random rooms, and 7 for rooms opened to
				// connect them.
				m_maparr = new int[4,3];
				int mr=3;
				int mc=3;
				int wi=28;
				int hi=28;
				// Three by three rooms of 28×28 tiles give an 84×84 map.
				m_width = wi*mr;
				m_height = hi*mc;
				clearMap(false);
				for(int b=0;b<mr;b++)
				{
					for(int c=0;c<mc;c++)
					{
						m_maparr[b,c]=0;
					}
					
				}
				
				//begin
				int beginX = Random.Range(0,mr);
				int beginY = Random.Range(0,mc);
				// The farthest room by getLineLen from the start becomes lx,ly. The comparison is
				// strict, so on a tie the first room in i-then-j order wins.
				int longest =0;
				int lx = Random.Range(0,mr);
				int ly = Random.Range(0,mc);
				for(int i=0;i<mr;i++)
				{
					for(int j=0;j<mc;j++)
					{
						if(GDataClassScript.Instance.getLineLen(i,j,beginX,beginY) > longest )
						{
							longest = (int)GDataClassScript.Instance.getLineLen(i,j,beginX,beginY);
							lx=i;
							ly=j;
						}
					}
				}
				
				int cx = Random.Range(0,mr);
				int cy = Random.Range(0,mc);
				
				
				// The loop keeps redrawing until cx,cy differs from both the start and the
				// farthest room. The loop at hx,hy below also excludes cx,cy, so all four special
				// rooms are distinct.
				while(cx==beginX && cy==beginY || (cx==lx && cy==ly))
				{
					cx = Random.Range(0,mr);
					cy = Random.Range(0,mc);
					
				}
				
				int hx = Random.Range(0,mr);
				int hy = Random.Range(0,mc);
				
				
				while(hx==beginX && hy==beginY || (hx==cx && hy==cy) || (hx==lx && hy==ly))
				{
					hx = Random.Range(0,mr);
					hy = Random.Range(0,mc);
					
				}
				
				m_maparr[hx,hy]=5;
				m_maparr[cx,cy]=6;
				m_maparr[beginX,beginY]=1;
				m_maparr[lx,ly]=2;
				FindWayScript fws =this.GetComponent<FindWayScript>();
				// The room-level R grid is [row y, column x], with 1 for an occupied room.
				fws.R=new byte[mc,mr];
				fws.m_width=mr;
				fws.m_height=mc;
				for(int i=0;i<mr;i++)
				{
					for(int j=0;j<mc;j++)
					{
						// Every occupied room is tested for a route to the start. R is rebuilt
						// from m_maparr each time, so rooms already set to 7 count as open.
						if(m_maparr[i,j] > 0)
						{
							for(int x=0;x<mr;x++)
							{
								for(int y=0;y<mc;y++)
								{
									if(m_maparr[x,y] <=0 )
									{
										fws.R[y,x]=0;
									}
									else
									{
										fws.R[y,x]=1;
									}
									
								}
							}
							
							Point p1=new Point();
							p1.x=i;
							p1.y=j;
							Point p2=new Point();
							p2.x=beginX;
							p2.y=beginY;
							
							// If no route exists, the whole grid is opened and routed. Empty rooms
							// that FindWay leaves at 3 become 7, which links the room.
							if(fws.FindWay(p1,p2)==null)
							{
								for(int x=0;x<mr;x++)
								{
									for(int y=0;y<mc;y++)
									{
										fws.R[y,x]=1;
									}
								}
								
								p1=new Point();
								p1.x=i;
								p1.y=j;
								p2=new Point();
								p2.x=beginX;
								p2.y=beginY;
								fws.FindWay(p1,p2);
								for(int x=0;x<mr;x++)
								{
									for(int y=0;y<mc;y++)
									{
										if(fws.R[y,x]==3  && m_maparr[x,y]<=0)
										{
											m_maparr[x,y]=7;
										}
									}
								}
							}
						}
					}
				}
				// Each non-empty room is built by buildScene with its value as the room type.
				for(int k=0;k<mr;k++)
				{
					for(int b=0;b<mc;b++)
					{
						if( m_maparr[k,b]>0)
						{
							buildScene(k,b,wi,hi,m_maparr[k,b]);
						}
					}
				}
				// The camera's frame follows the size that this map was given, as a loaded map's does.
				Camera.main.GetComponent<CameraConMainScript>().m_frameMax = gameObject.transform.position + new Vector3(m_width * m_tiledWdith, m_height * m_tiledHeight, 0f);
			}
			// Both mode-2 generators return here, so updateGridInfo at the end is not reached.
			return;

		}

		// Layout 0 puts the player at (17,7) and "gr" and "c" together at (22,7). Rows 0–6 are
		// filled with "g".
		if(c_type==0)
		{
			int startX=16;
			int startY=7;
			putItemAt(startX+1,startY,"player",0);
			putItemAt(startX+6,startY,"gr",0);
			putItemAt(startX+6,startY,"c",0);
			for(int a=0;a<m_width;a++)
			{
				for(int b=0;b<7;b++)
				{
					putItemAt(a,b,"g",0);
				}
			}
		}

		if(c_type==1)
		{
			// startX falls between 8 and m_width-31, so the 19×4 block cleared to -1 on the main
			// layer ends at most 13 columns from the right edge.
			int startX=Random.Range(8,m_width-30);
			int startY=Random.Range(6,m_height-10);
			for(int a=startX;a<startX+19;a++)
			{
				for(int b=startY;b<startY+4;b++)
				{
					m_layerArray[m_mainLayer,a,b]=-1;
				}
			}
			// The player goes on the block's second column and "gr" and "c" share the seventh.
			// Rows 0–4 are filled with "wa".
			putItemAt(startX+1,startY,"player",0);
			putItemAt(startX+6,startY,"gr",0);
			putItemAt(startX+6,startY,"c",0);
			for(int a=0;a<m_width;a++)
			{
				for(int b=0;b<5;b++)
				{
					putItemAt(a,b,"wa",0);
				}
			}
		}

		}
		updateGridInfo();
	}

}
