/*
 * Holds local quest progress as a static EggList, along with helpers that create, load and save it
 * under SaveKey. Each EggStatus is one quest. It holds the quest's name, its remaining, maximum
 * and last-applied counts, its sprite and particle texture names, and its release and clear flags.
 * LocalQuestData builds the default five-quest list, in which only the first quest has release 1.
 * InitializationLocalQuest stores that list, and SaveLocalQuestData writes Data back using
 * Serialize.Save followed by Commit.
 */
using System;
using UnityEngine;
using JsonFx.Json;
using ObveZa.Basic;
using ObveZa.Basic.Data;

namespace ObveZa.Scene.LocalQuestList
{
    //最初は声卵1つが遊べるだけ
    //その他の声卵は強制的に遊べなくする
    public class LocalQuestStage
    {
        
        [Serializable()]
        public class EggStatus
        {
            public string eggName;
            public int eggCount;
            public int eggCountMax;
            public int lastEggCount;
            public int eggState01;
            public string imageName01;
            public string imageName02;
            public string imageName03;
            public string pieceName01;
            public string pieceName02;
            public string pieceName03;
            public int release;
            public int clear;
        }
        
        [Serializable()]
        public class EggList
        {
            public EggStatus[] eggList;
        }
        
        /// <summary>
        /// Shared by the list screen, the quest screen and the saving methods; code that changes an
        /// EggStatus inside it changes what the next save writes.
        /// </summary>
        public static EggList Data;

        public static EggStatus Egg(string name, int count, int type, int release, int clear)
        {
            // Every name is derived from the numeric type. Type 4 gives imageName03 "dragon_4",
            // imageName01 "dragon_4_1", imageName02 "dragon_4_2", and pieces "piece_4_1" to
            // "piece_4_3". eggState01 is always 1.
            var imageName = ObveZa.Basic.String.Append("dragon_", type.ToString());
            var pieceName = ObveZa.Basic.String.Append("piece_", type.ToString());
            return Egg(name, count, imageName, 1, ObveZa.Basic.String.Append(imageName, "_1"), ObveZa.Basic.String.Append(imageName, "_2"), ObveZa.Basic.String.Append(pieceName, "_1"), ObveZa.Basic.String.Append(pieceName, "_2"), ObveZa.Basic.String.Append(pieceName, "_3"), release, clear);
        }

        public static EggStatus Egg(string name, int count, string type, int judge, string imageName01, string imageName02, string pieceName01, string pieceName02, string pieceName03, int release, int clear)
        {
            // count seeds eggCount, eggCountMax and lastEggCount alike, so a new quest starts at
            // its maximum with nothing left to animate.
            return new EggStatus
            {
                eggName = name,
                eggCount = count,
                eggCountMax = count,
                lastEggCount = count,
                eggState01 = judge,
                imageName03 = type,
                imageName01 = imageName01,
                imageName02 = imageName02,
                pieceName01 = pieceName01,
                pieceName02 = pieceName02,
                pieceName03 = pieceName03,
                release = release,
                clear = clear
            };

        }

		/// <summary>
		/// データが存在しない時に初期化する
		/// </summary>
		public static EggList InitializationLocalQuest()
		{
			var newData = LocalQuestData();
			
			// A null or empty list is returned without being saved.
			if (newData == null || newData.eggList.IsNullOrEmpty())
			{
				return newData;
			}
			
			Serialize.Save(SaveKey, newData);
			Serialize.Commit();
			
			return newData;
		}
		
		public static EggList LocalQuestData()
		{
			var eggList = new EggList () {
				eggList = new EggStatus [] {
					Egg ("エピソード１", 300, 4, 1, 0),
					Egg ("エピソード２", 1500, 10, 0, 0),
					Egg ("エピソード３", 10000, 3, 0, 0),
					Egg ("エピソード４", 30000, 7, 0, 0),
					Egg ("エピソード５", 100000, 16, 0, 0)
				}
			};
			return eggList;
		}
		
		///	ローカルに保存されているデータをロードする。
		public static EggList LoadLocalQuestData()
		{
			// Returns whatever Serialize.Load gives for SaveKey; callers treat null or an empty
			// eggList as having no save.
			return Serialize.Load<EggList>(SaveKey);
		}

		/// ロードしたEggListをローカルに保存する。
		public static void SaveLocalQuestData()
		{
			SaveLocalQuestData(Data);
		}

		/// データをローカルに保存する。
		public static void SaveLocalQuestData(EggList data)
		{
            // Commit follows Save here and in InitializationLocalQuest.
            Serialize.Save(SaveKey, data);
            Serialize.Commit();
        }

		/// ローカルに保存するデータのキー
		public const string SaveKey = "ObveZa.Scene.LocalQuestList.LocalQuestStage.EggList";
	}	
}
