/*
 * Holds one tracked point's position and a gesture state, and merges each reported status into the
 * stored one. A DOWN followed by NONE becomes MOVEDOWN, and UP after DOWN or MOVEDOWN becomes UP.
 * From any other state, NONE becomes MOVE and DOWN becomes DOWN. Any other input leaves the state
 * unchanged.
 */
namespace ZenraNor
{
    public class PointStatus
    {
        public int Tick;
        public int Id { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public string Status { get; set; }

        public PointStatus(int Id)
        {
            this.Id = Id;
            this.X = 0;
            this.Y = 0;
            this.Status = "NONE";
        }

        public void Update(int Id, float xx, float yy, string status)
        {
            X = xx;
            Y = yy;

            // The new status is read against the stored one. For example, stored DOWN plus a
            // reported NONE gives MOVEDOWN, and a later NONE keeps MOVEDOWN.
            if (Status == "DOWN")
            {
                if (status == "NONE")
                    Status = "MOVEDOWN";
                else if (status == "UP")
                    Status = "UP";
            }
            else if (Status == "MOVEDOWN")
            {
                if (status == "UP")
                    Status = "UP";
            }
            else
            {
                if (status == "NONE")
                    Status = "MOVE";
                else if (status == "DOWN")
                    Status = "DOWN";
            }
        }
    }
}
