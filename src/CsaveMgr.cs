using System;

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AudioGame
{
	/// <summary>
	/// save manager
	/// </summary>
	public class CsaveMgr
	{
		private Game1 game;
		
		//for device request
		private Object stateobj;
		/// <summary>
		/// Null until the selector callback returns a device; every save and load call checks it
		/// and IsConnected first.
		/// </summary>
		public StorageDevice device;
		private StorageContainer container;
		/// <summary>
		/// True while a selector request is pending, so a second request is refused until GetDevice
		/// runs.
		/// </summary>
		private bool deviceRequest;
		
		/// <summary>
		/// Scratch record for one song entry; fields are written and read in this order, so
		/// reordering breaks existing files.
		/// </summary>
		public class SaveGameData
		{
			public string title;
			public string album;
			public string artist;
			public float percentComplete;
			public int score;
		}
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="gamePtr">pointer to central class</param>
		public CsaveMgr(Game1 gamePtr)
		{
			game = gamePtr;
		}
		
		/// <summary>
		/// get storage device found - updates "device"
		/// </summary>
		/// <param name="result">result struct pointer</param>
		private void GetDevice(IAsyncResult result)
		{
			//try and get the device
			try
			{
				// Runs on the selector callback; any failure, including a cancelled selector,
				// leaves device null so getStorageDevice reports false.
				device = Guide.EndShowStorageDeviceSelector(result);
				container = device.OpenContainer("Beat Hazard");
				deviceRequest = false;
			}
			catch(Exception)
			{
				device = null;
				deviceRequest = false;
			}
		}
		
		
		/// <summary>
		/// play mode - request storage device
		/// </summary>
		/// <returns>true if request is made that will generate a result - false otherwise</returns>
		public bool requestStorageDevice()
		{
			//only do if nt already requested and there is no other screen visible	
			if(!deviceRequest && !Guide.IsVisible)
			{
				// Set before BeginShowStorageDeviceSelector so a repeat call in the same frame
				// cannot open a second selector.
				deviceRequest = true;
				device = null;
				stateobj = "Get Device";
				try{Guide.BeginShowStorageDeviceSelector(game.playerIndex[0], GetDevice, stateobj);}
				catch(Exception)
				{
					device = null;
					deviceRequest = false;				
					return false;
				}
				return true;
			}
			
			// Also false while the Guide is visible, since the selector cannot open over it.
			return false;
		}
		
		/// <summary>
		/// return status of storage device
		/// </summary>
		/// <returns>true of false</returns>
		public bool getStorageDevice()
		{
			return (device!=null);
		}		
		
		/// <summary>
		/// clear storage device id
		/// </summary>
		public void clearStorageDevice()
		{
			if(container !=null)
			{
				container.Dispose();
			}
			// The container is disposed but the field keeps its reference.
			device = null;			
		}		
		
		/// <summary>
		/// request save to container device
		/// </summary>
		public void requestSave()
		{
			//save it out in several different locations
			if(device!=null && device.IsConnected)
			{
				// The primary file is always written, then one of ten backups chosen at random, so
				// backups hold older states of differing age.
				DoSaveGame(device, "savegame.sav");
				int rnd = game.rand.Next(10);
				string name = "savebackup"+rnd+".sav";
				DoSaveGame(device,name);
			}
		}
		
		/// <summary>
		/// request load from container device
		/// </summary>
		public void requestLoad()
		{
			if (device!=null && device.IsConnected)
			{
				// The winner is picked by total points scored, so a backup only wins if it has
				// strictly more points than the primary.
				long maxScore = 0;
				int maxIdx = -1;
				string name;
				// Each DoLoadGame overwrites live stats, so the best file is reloaded at the end
				// rather than kept from the loop.
				DoLoadGame(device,"savegame.sav");
				maxScore = game.statsMgr.getTotalPointsScored();
				//fool proof save
				for(int i=0;i<10;i++)
				{
					name = "savebackup"+i+".sav";
					DoLoadGame(device,name);
					if(maxScore<game.statsMgr.getTotalPointsScored())
					{
						maxScore = game.statsMgr.getTotalPointsScored();
						maxIdx = i;
					}					
				}
				// Example: primary 500 points, backup 3 has 800, the rest less, so backup 3 is
				// loaded and copied back over the primary.
				if(maxIdx!=-1)
				{
					//load backup that has highest stats
					name = "savebackup"+maxIdx+".sav";
					DoLoadGame(device,name);	
					//resave to primary file
					DoSaveGame(device,"savegame.sav");	
				}
				else
				{
					//otherwise load primary
					DoLoadGame(device,"savegame.sav");	
				}
			}
		}
		
		/// <summary>
		/// savePCList
		/// </summary>
		public void requestSavePCList()
		{
			if(device!=null && device.IsConnected)
			{
				DoSavePCList(device);
			}		
		}
		/// <summary>
		/// loadPCList
		/// </summary>
		public void requestLoadPCList()
		{
			if(device!=null && device.IsConnected)
			{
				DoLoadPCList(device);
			}			
		}		
		
		
		/// <summary>
		/// do save game
		/// </summary>
		private EsaveState DoSaveGame(StorageDevice device, string name)
		{
			// Trial mode reports success without touching storage.
			if(game.isTrialMode)
			{
				return EsaveState.Success;
			}			
			
			try
			{
				//save into device
				SaveGameData saveData = new SaveGameData();
	            string filename = System.IO.Path.Combine(container.Path, name);
	
	            // Write out the file
	            using System.IO.FileStream file=System.IO.File.Open(filename, System.IO.FileMode.Create);
	            System.IO.BinaryWriter writer=new System.IO.BinaryWriter(file);	
	
				//save each achievment state
				int i;
				// File layout: one bool per achievement, ac_score, stats, master volume, song
				// count and song entries, then sfx volume last; DoLoadGame reads in the same
				// order.
				for(i=0;i<(int)AcType.numTypes;i++)
				{
					writer.Write(game.achievementMgr.info[i].achieved);
				}
				
				writer.Write(game.achievementMgr.ac_score);
				
				//write stats
				writer.Write(game.statsMgr.getAlbumsClared());
				writer.Write(game.statsMgr.getTimePlayed());
				writer.Write(game.statsMgr.getTotalPointsScored());
				writer.Write(game.statsMgr.getTracksCleared());
				// Volumes and percentages are written as double, so the reader must use ReadDouble
				// for them.
				writer.Write((double)game.masterVolume);
				writer.Write(game.playerMgr.getNumSongSaves());		
				
				
				for(i=0;i<game.playerMgr.getNumSongSaves();i++)
				{
					saveData.title = game.playerMgr.getSongSave(i).title;
					saveData.album = game.playerMgr.getSongSave(i).album;
					saveData.artist = game.playerMgr.getSongSave(i).artist;
					saveData.percentComplete = game.playerMgr.getSongSave(i).percentComplete;
					saveData.score = game.playerMgr.getSongSave(i).score;
					writer.Write(saveData.title);
					writer.Write(saveData.album);
					writer.Write(saveData.artist);
					writer.Write((double)saveData.percentComplete);
					writer.Write((int)saveData.score);
				}
				
				// Written last so files from before this field still load; DoLoadGame reads it
				// only if bytes remain.
				writer.Write((double)game.sfxVolume);

				//clean up
				writer.Close();
				file.Close();
				return EsaveState.Success;
	            
			}
			catch(Exception)
			{
				return EsaveState.Error;
			}
		}
		
		/// <summary>
		/// do load game
		/// </summary>
		private EsaveState DoLoadGame(StorageDevice device, string name)
		{
			// Stats are reset before every read, so a missing, trial or failed file leaves zeroed
			// data, not the previous file's.
			ClearSaveGame();

			if(game.isTrialMode)
			{
				return EsaveState.Success;
			}						
			
			try
			{
				//load from device
				string filename = System.IO.Path.Combine(container.Path, name);
				//want to exit silently if file does not exist
				if (!System.IO.File.Exists(filename))
				{
					return EsaveState.NoFile;
				}

		
				using System.IO.FileStream file=System.IO.File.Open(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				System.IO.BinaryReader reader=new System.IO.BinaryReader(file);
				SaveGameData loadData = new SaveGameData();
				// A file that fails partway leaves the fields read so far in place and the rest
				// cleared.
				game.playerMgr.clearSaveSongs();
				
				//load each achievment state
				int i;
				for(i=0;i<(int)AcType.numTypes;i++)
				{
					game.achievementMgr.info[i].achieved = reader.ReadBoolean();
				}					
				
				game.achievementMgr.ac_score = reader.ReadInt32();
				
				//read stats
				game.statsMgr.setAlbumsClared(reader.ReadInt32());
				game.statsMgr.setTimePlayed(reader.ReadDouble());
				game.statsMgr.setTotalPointsScored(reader.ReadInt64());
				game.statsMgr.setTracksCleared(reader.ReadInt32());
				float vol = (float)reader.ReadDouble();
				game.masterVolume = vol;
				// The loaded volume goes straight to the player, with no clamp.
				MediaPlayer.Volume = vol;
				int numSongSaves = reader.ReadInt32();
				for(i=0;i<numSongSaves;i++)
				{
					loadData.title = reader.ReadString();
					loadData.album = reader.ReadString();
					loadData.artist = reader.ReadString();
					loadData.percentComplete = (float)reader.ReadDouble();
					//fool-proof save data
					loadData.percentComplete = Math.Min(1.0f, loadData.percentComplete);
					loadData.score = reader.ReadInt32();
					
					// justAdd is true so each entry is appended without merging, even if names
					// repeat.
					game.playerMgr.addSaveSong(loadData.title,
						loadData.album,loadData.artist,
						loadData.score,loadData.percentComplete,true);
				}
				
				//backwards compatability - in case this data has not been saved yet
				if(file.Length != file.Position)
				{
					game.sfxVolume = (float)reader.ReadDouble();
					//fool proof save data
					game.sfxVolume = MathHelper.Clamp(game.sfxVolume,0,1);
					game.audioMgr.setSFXVolume(game.sfxVolume);
				}
				
				//no problems with save data - success
				file.Close();
				return EsaveState.Success;
			}
			catch(Exception)
			{
				return EsaveState.Error;
			}
		}
		
		/// <summary>
		/// DoSavePCList
		/// </summary>
		private void DoSavePCList(StorageDevice device)
		{
			if(game.isTrialMode)
			{
				return;
			}		
			
			try
			{
				//save into device
				string filename = System.IO.Path.Combine(container.Path, "PCList.sav");
	            using System.IO.FileStream file=System.IO.File.Open(filename, System.IO.FileMode.Create);
	            System.IO.BinaryWriter writer=new System.IO.BinaryWriter(file);	
				
				int cnt=0;
				// The first int is the library album count; DoLoadPCList skips the entries if this
				// no longer matches the library.
				writer.Write(game.music.mediaLibrary.Albums.Count());
				int i;
				//one pass through to see many albums are added
				for(i=0;i<game.music.mediaLibrary.Albums.Count();i++)
				{
					CmenuItem itm = game.musicSelectPCUI.albumMenu.getItem(i);
					if(itm.getVal()==1)
					{
						cnt++;
					}
				}
				// The selected count goes before the entries so the reader knows how many to read.
				writer.Write(cnt);
				
				//second pass through do write albums
				for(i=0;i<game.music.mediaLibrary.Albums.Count();i++)
				{
					CmenuItem itm = game.musicSelectPCUI.albumMenu.getItem(i);
					if(itm.getVal()==1)
					{
						// Each entry stores the album's library index, so it depends on the
						// library keeping the same album order.
						writer.Write(i);
						writer.Write(game.music.albumInfo[i].title);
						writer.Write(game.music.albumInfo[i].artist);
						writer.Write(itm.getTxt());
						writer.Write(itm.getSubTxt());
						writer.Write(itm.getColour().R);
						writer.Write(itm.getColour().G);
						writer.Write(itm.getColour().B);
					}
				}
				
	
				//clean up
				writer.Close();
				file.Close();
			}
			catch(Exception)
			{
				// Any write failure is treated as the media library being lost.
				game.music.PCMediaLibraryLost();
			}
		}
		
		/// <summary>
		/// DoLoadPCList
		/// </summary>
		private void DoLoadPCList(StorageDevice device)
		{
			if(game.isTrialMode)
			{
				return;
			}				
			
			string filename = System.IO.Path.Combine(container.Path, "PCList.sav");
			//want to exit silently if file does not exist
			if (!System.IO.File.Exists(filename))
			{
				return;
			}
		
			try
			{
				using System.IO.FileStream file=System.IO.File.Open(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				System.IO.BinaryReader reader=new System.IO.BinaryReader(file);
				SaveGameData loadData = new SaveGameData();			
			
				int i,j;
				// A file shorter than eight bytes throws here and goes to the catch.
				int totalcnt = reader.ReadInt32();
				int cnt1 = reader.ReadInt32();
				if(totalcnt == game.music.mediaLibrary.Albums.Count())
				{
					for(i=0;i<cnt1;i++)
					{
						j = reader.ReadInt32();
						// j comes from the file and is used as an index with no range check; a bad
						// value throws and goes to the catch.
						CmenuItem itm = game.musicSelectPCUI.albumMenu.getItem(j);
						game.music.albumInfo[j].title = reader.ReadString();
						game.music.albumInfo[j].artist = reader.ReadString();
						itm.setTxt(reader.ReadString());
						itm.setSubTxt(reader.ReadString());
						Color col = Color.White;
						col.R = reader.ReadByte();
						col.G = reader.ReadByte();
						col.B = reader.ReadByte();
						itm.setColour(col);
						itm.setVal(1);
					}
				}
				else
				{
					totalcnt++;
				}
				//no problems with save data - success
				file.Close();
			}
			catch(Exception)
			{
				//could be corrupted PCList file, in which case, delete it
				game.music.PCMediaLibraryLost();
				return;
			}
		}		
		
		/// <summary>
		/// Resets everything DoLoadGame reads except the volumes, which keep their current values.
		/// </summary>
		private void ClearSaveGame()
		{
			game.playerMgr.clearSaveSongs();			
			for(int i=0;i<(int)AcType.numTypes;i++)
			{
				game.achievementMgr.info[i].achieved=false;
			}					
			
			game.achievementMgr.ac_score = 0;

			game.statsMgr.setAlbumsClared(0);
			game.statsMgr.setTimePlayed(0);
			game.statsMgr.setTotalPointsScored(0);
			game.statsMgr.setTracksCleared(0);
		}		
	
	}
}
