namespace TrignoControlUtility_API.Utility.Converters
{
    /// <summary>
    /// Gives the opacity for a sensor button from its selection and hover state: selected is always
    /// fully opaque, whether hovered or not.
    /// </summary>
    internal class SensorStateToOpacityConverter
    {
        //Constant for the opacity value at full opacity
        private const double OPACITY_SELECTED = 1.0;
        //Constant for the opacity value at 75% 
        private const double OPACITY_DESELECTED_HOVER = 0.75;
        //Constant for the opacity value at 55% (default) 
        private const double OPACITY_DESELECTED_STATIC = 0.55;

        /// <summary>
        /// Selection takes priority over hover, so the branch order matters; hover only brightens
        /// an unselected sensor, from 0.55 up to 0.75.
        /// </summary>
        public double GetOpacity(bool isSelected, bool isMouseover)
        {
            //This will be true when the button is selected
            if (isSelected)
            {
                return OPACITY_SELECTED; //100% opacity                                               
            }
            //This will be true when the button is NOT selected and not in mouseover (default)
            //this sets the start and stop opacity to standard 55% opacity
            else if (!isMouseover)
            {
                return OPACITY_DESELECTED_STATIC; //55% opacity              
            }
            //This will be true when the button is NOT selected, not in default condition, then it MUST be in mouseover
            else
            {
                return OPACITY_DESELECTED_HOVER; //75% opacity
            }//End if statement
        }
    }
}
