/*
 * Data holder for one image address per puzzle category, plus a flag for showing videos. It has no
 * logic, so any address left unset stays null.
 */
namespace Player
{
    public class Categories
    {
        public System.Uri RandomImage { get; set; }
        public System.Uri VideosImage { get; set; }
        public System.Uri CustomImage { get; set; }
        public System.Uri WildernessImage { get; set; }
        public System.Uri ArchitectureImage { get; set; }
        public System.Uri AnimalsImage { get; set; }
        public System.Uri PlantsImage { get; set; }
        public System.Uri LandscapesImage { get; set; }
        public System.Uri BirdsImage { get; set; }
        public System.Uri OthersImage { get; set; }
        public bool ShowVideos { get; set; }
    }
}
