/*
 * Spins an `Image` by animating one rotation property of its `PlaneProjection` through a reusable
 * `Storyboard`. Each `Rotate` call rebuilds a single endless `DoubleAnimation` from the current
 * `Axis`, `From`, `To` and `SpendTime` values and restarts the storyboard. `Stop` halts it.
 * Property changes only take effect on the next `Rotate`. Any exception from targeting or starting
 * the animation is swallowed.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace AppDeals.Utility
{
    /// <summary>
    /// This class can use UI.Xaml.Controls.Image, and do UiElementAnimation with property Axis, SpendTime, From and To
    /// </summary>
    public sealed class ProjectionAnimation
    {
        private Image _image;
        private string _axis;
        /// <summary>
        /// Used as the animation's `BeginTime`, a delay in seconds before it starts, not as its
        /// duration.
        /// </summary>
        private double _spendTime;
        private double _from;
        private double _to;
        private Storyboard _rotation;

        /// <summary>
        /// Defaults give a rotation from 360 to 0 around Z after a one-second delay; a null target
        /// turns `Rotate` and `Stop` into no-ops.
        /// </summary>
        public ProjectionAnimation(Image target)
        {
            this._image = target;
            this._spendTime = 1;
            this._from = 360;
            this._to = 0;
            this._axis = "Z";
            this._rotation = new Storyboard();
        }
        /// <summary>
        /// Method for UiElementAnimation
        /// </summary> 
        public void Rotate()
        {
            if (_image == null)
            {
                return; 
            }
            try { 
                UIElement target = _image;
                DoubleAnimation rotation = new DoubleAnimation
                {
                    From = _from,
                    To = _to,
                    BeginTime = TimeSpan.FromSeconds(_spendTime),
                    RepeatBehavior = RepeatBehavior.Forever,
                };
                Storyboard.SetTarget(rotation, target);
                // With an `Axis` of "Y", the path becomes
                // "(UIElement.Projection).(PlaneProjection.RotationY)". An axis other than X, Y or
                // Z, or an image without a `PlaneProjection`, fails to resolve, and the resulting
                // exception is swallowed.
                Storyboard.SetTargetProperty(rotation, "(UIElement.Projection).(PlaneProjection.Rotation" + _axis + ")");
                // Clearing first keeps exactly one animation in the storyboard, so repeated
                // `Rotate` calls do not pile up animations on the same property.
                _rotation.Children.Clear();
                _rotation.Children.Add(rotation);
                _rotation.Begin();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method for stop the UiElementAnimation
        /// </summary>
        public void Stop()
        {
            if (_image == null)
            {
                return;
            }
            try
            {
                // Stops the storyboard built by the last `Rotate`; calling this before any
                // `Rotate` has nothing to stop.
                _rotation.Stop();
            }
            catch (Exception) { }
        }

        #region Property      
        /// <summary>
        /// Expected to be "X", "Y" or "Z", since it is appended directly to the `PlaneProjection`
        /// property name.
        /// </summary>
        public string Axis {
            get { return _axis; }
            set {
                _axis = value;
            }
        }

        public double SpendTime
        {
            get { return _spendTime; }
            set
            {
                _spendTime = value;
            }
        }

        public double From
        {
            get { return _from; }
            set
            {
                _from = value;
            }
        }
        public double To
        {
            get { return _to; }
            set
            {
                _to = value;
            }
        }
        #endregion
    }
}
