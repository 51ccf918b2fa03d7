/*
 * Represents one office record whose holder id and value are stored in GameData under the record's
 * ID and accessed through Current. A record with nothing stored yet (id and value both zero) is
 * seeded with a newly generated amateur rival holding the given starting value. CheckRecord
 * compares a new value with the stored one, treating lower as better when ProgressLower is set. On
 * improvement it registers an unknown boxer as a rival and stores the new holder.
 */
using System.Linq;

namespace wcbm
{
    public class Record
    {
        public string ID { get; }
        public string Description { get; }
        public int GoalProgress { get; set; }
        public bool ProgressLower { get; }
        public bool IsRead { get; set; }

        public (int id, int value) Current
        {
            get => GameData.GetRecord(ID);
            protected set => GameData.SetRecord(ID, value);
        }

        public Record(string id, string description, int value, bool progressLower = false)
        {
            this.ID = id;
            this.Description = description;
            this.ProgressLower = progressLower;
            this.IsRead = false;

            if (this.Current is { id: 0, value: 0 })
            {
                Boxer boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Amateur, isRival: true);
                GameData.AddRival(boxer);
                this.Current = (boxer.GetId(), value);
            }
        }

        protected void SetRecord((int, int) record)
        {
            // Only a record taken by an owned boxer raises the office record star and marks the
            // record unread again.
            if (GameData.GetOwnedBoxers().FirstOrDefault(boxer => boxer.GetId().Equals(record.Item1)) != null)
            {
                GameData.SetOfficeRecordStar(true);
                IsRead = false;
            }

            this.Current = record;
        }

        public bool CheckRecord(Boxer boxer, int value)
        {
            // Equal values never replace the record; for example, with ProgressLower a value of 50
            // against a stored 50 returns false.
            if ((ProgressLower && value < Current.value) || (!ProgressLower && value > Current.value))
            {
                if (GameData.GetOwnedBoxerByID(boxer.GetId()) is null && GameData.GetRivalByID(boxer.GetId()) is null)
                {
                    GameData.AddRival(boxer);
                }

                this.SetRecord((boxer.GetId(), value));

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
