namespace Fas.Model
{
    /// <summary>
    /// Entity class : Function, a basic function of the site
    /// </summary>
    public class Function
    {
        public string FunName { get; set; }
        public string FunUrl { get; set; }
    }
}
