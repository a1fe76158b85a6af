/*
 * Runs a program passed in through the "code" intent extra against a seven-floor picture. Each
 * floor image switches between open and closed drawables, and an indicator view moves beside the
 * current floor. Play compiles the code with NewCompiler and, when getErrores is empty, hands the
 * instructions, the chosen time and the spinner floor to NewPlayer; a second press cancels.
 * NewPlayer is given this activity, and the NewPlayerController overrides (setFloor, setTime,
 * SetMensaje, ShowError, handlePause, OnPlaybackFinished) redraw the screen. The shared fields
 * floor, pausedFloor and playing tie these together, and tValue and fValue hold the start time and
 * floor so a finished or cancelled run can restore them.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Priterex.Models;
using Newtonsoft.Json;
using Rompi.Model;
using Rompi.Service;

namespace Priterex.Droid
{
    [Activity(Label = "Simulador", ScreenOrientation = ScreenOrientation.Landscape)]
    public class SimulatorActivity : NewPlayerController
    {
        
        /// <summary>
        /// Created in OnCreate with this activity as its controller; setPersons, cancelar and
        /// ejecutar are the only calls made on it here.
        /// </summary>
        NewPlayer player;

        /// <summary>
        /// True from a successful Play until OnPlaybackFinished or a second Play press; while it is
        /// set, spinner selections do not move the floor or the indicator.
        /// </summary>
        bool playing;
        /// <summary>
        /// Floor whose image handlePause(true) last opened, so handlePause(false) closes that same
        /// image even if floor has changed in between.
        /// </summary>
        int pausedFloor = 1;

        /// <summary>
        /// Guards the help button handler; it is cleared before StartActivity and set again right
        /// after, within the same click.
        /// </summary>
        private bool canClick = true;
        private Spinner floorInput;
        private ImageView playButton;
        private EditText timeInput;
        /// <summary>
        /// Simulated start time; timeInput shows only its time of day as HH:mm, while the full
        /// DateTime is passed to the player.
        /// </summary>
        private DateTime time;

        /// <summary>
        /// The seven floor images, reached by number 1 to 7 through getFloorImage.
        /// </summary>
        ImageView floor_1;
        ImageView floor_2;
        ImageView floor_3;
        ImageView floor_4;
        ImageView floor_5;
        ImageView floor_6;
        ImageView floor_7;

        Button addButton;
        Button minusButton;
        TextView peopleLabel;

        /// <summary>
        /// Positioned with SetX and SetY; its measured width and height are subtracted, so its
        /// right and bottom edges land on the computed point.
        /// </summary>
        View indicatorContainer;
        /// <summary>
        /// Current floor, 1-based; spinner position 0 maps to floor 1.
        /// </summary>
        int floor = 1;

        /// <summary>
        /// fValue and tValue capture the floor and time when Play starts, so resetLabels can put
        /// the inputs back after a run.
        /// </summary>
        int fValue;
        DateTime tValue;
        /// <summary>
        /// Persons count, kept between 0 and 6 by the add and minus handlers.
        /// </summary>
        int persons;

        /// <summary>
        /// Program source from the "code" extra; it is compiled again on every Play.
        /// </summary>
        string code;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_simulator);


            addButton = FindViewById<Button>(Resource.Id.button1122);
            minusButton = FindViewById<Button>(Resource.Id.button1124);
            //Views:
            peopleLabel = FindViewById<TextView>(Resource.Id.textView233);

            //Pisos:
            floor_1 = FindViewById<ImageView>(Resource.Id.imageView8);
            floor_2 = FindViewById<ImageView>(Resource.Id.imageView910);
            floor_3 = FindViewById<ImageView>(Resource.Id.imageView1112);
            floor_4 = FindViewById<ImageView>(Resource.Id.imageView1314);
            floor_5 = FindViewById<ImageView>(Resource.Id.imageView1516);
            floor_6 = FindViewById<ImageView>(Resource.Id.imageView1718);
            floor_7 = FindViewById<ImageView>(Resource.Id.imageView1920);

            indicatorContainer = FindViewById(Resource.Id.linearLayout151);

            //Handle inputs:
            floorInput = FindViewById<Spinner>(Resource.Id.spinner21);

            timeInput = FindViewById<EditText>(Resource.Id.editTextTime);

            var view = FindViewById(Resource.Id.root);

            //Play button:
            playButton = view.FindViewById<ImageView>(Resource.Id.playBtn);
            playButton.Click += Play;

            //Back button:
            view.FindViewById(Resource.Id.chatButtonLeftSide).Click += delegate
            {
                Finish();
            };

            //Info buttons:
            view.FindViewById(Resource.Id.helpButton).Click += delegate 
            {
                if (canClick)
                {
                    canClick = false;
                    var intent = new Intent(this, typeof(HelpActivity));
                    // ClearTop brings an existing HelpActivity in the task to the front and closes
                    // the activities above it, instead of stacking another copy.
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                    canClick = true;
                }
            };



            time = DateTime.Now;

            // HH:mm is a 24-hour format, e.g. 14:05.
            timeInput.Text = time.ToString("HH:mm");

            timeInput.Click += delegate
            {
                // The callback parameter time shadows the field, so this.time is needed to store
                // the picked value; the field's current value is the picker's starting time.
                var frag = TimePickerFragment.NewInstance(
                    delegate (DateTime time)
                    {
                        this.time = time;
                        timeInput.Text = time.ToString("HH:mm");
                    },
                    this.time);

                frag.Show(FragmentManager, TimePickerFragment.TAG);

            };

            //Floor input handler:
            var adapter = new ArrayAdapter(this, Resource.Layout.my_spinner_item, Resources.GetStringArray(Resource.Array.mod_num_piso_entries));

            adapter.SetDropDownViewResource(Resource.Layout.my_spinner_item);
            floorInput.Adapter = adapter;
            // While idle, a new selection closes every floor image, moves the indicator and opens
            // the chosen floor; e.g. position 2 gives floor 3.
            floorInput.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (!playing)
                {
                    this.floor = floorInput.SelectedItemPosition + 1;
                    resetPause();
                    moveFloorIndicator(this.floor);
                    handlePause(true);
                }
            };


            //Handle code parameter:
            code = Intent.GetStringExtra("code");

            //Player:
            player = new NewPlayer(this);

            addButton.Click += delegate
            {
                // Upper bound of 6; further clicks at 6 do nothing.
                if (persons < 6)
                {
                    persons++;
                    ChangePeopleValue(persons);
                }
            };

            minusButton.Click += delegate
            {
                // Lower bound of 0, so the count never goes negative.
                if (persons > 0)
                {
                    persons--;
                    ChangePeopleValue(persons);
                }
            };


            // Queued with Post so it runs after layout; the indicator math reads MeasuredWidth,
            // MeasuredHeight and the image matrix, which are not yet measured during OnCreate.
            FindViewById(Resource.Id.linearLayout15).Post(delegate 
            {
                AdjustIndicatorBounds();
                moveFloorIndicator(1);
                handlePause(true);
            });
        }

        /// <summary>
        /// Every change to persons goes through here, so the label and the player's count stay in
        /// step.
        /// </summary>
        private void ChangePeopleValue(int value)
        {
            peopleLabel.Text = value.ToString();
            player.setPersons(value);
        }

        /// <summary>
        /// Invisible rather than Gone keeps the controls' space, so the layout does not shift.
        /// </summary>
        private void tooglePeopleIndicator(bool show) {
            if (show)
            {
                addButton.Visibility = ViewStates.Visible;
                minusButton.Visibility = ViewStates.Visible;
                peopleLabel.Visibility = ViewStates.Visible;
            }
            else {
                addButton.Visibility = ViewStates.Invisible;
                minusButton.Visibility = ViewStates.Invisible;
                peopleLabel.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// A toggle: a press while playing cancels the run and restores the idle screen; otherwise
        /// it compiles and starts a run.
        /// </summary>
        void Play(object sender, EventArgs e)
        {

            if (playing)
            {
                // The stop path repeats OnPlaybackFinished's reset: restore the inputs, reposition
                // the indicator, blank the message, close all floors and reopen the current one.
                playing = false;
                playButton.SetImageResource(Resource.Drawable.playBtn);
                player.cancelar();
                resetLabels();
                moveFloorIndicator(floor);
                SetMensaje(" ");
                resetPause();
                handlePause(true);
                return;
            }



            var compiler = new NewCompiler();

            compiler.setCadena(code);
            compiler.compilar();

            // A null or empty error string means compilation succeeded; any error text is shown in
            // a dialog instead of running.
            if (string.IsNullOrEmpty(compiler.getErrores()))
            {
                floor = floorInput.SelectedItemPosition + 1;

                playButton.SetImageResource(Resource.Drawable.pauseBtn);
                tooglePeopleIndicator(false);

                playing = true;
                // The snapshot is taken before ejecutar, since setTime and setFloor overwrite time
                // and floor as the run progresses.
                tValue = time;

                fValue = floorInput.SelectedItemPosition + 1;
                // Closes the paused floor's image and hides the persons controls before the run
                // begins.
                handlePause(false);
                moveFloorIndicator(floor);
                player.ejecutar(compiler.getInstructions(), time, floorInput.SelectedItemPosition + 1);

            }
            else
            {
                ShowErrorMessage(compiler.getErrores(), "Error de compilación");
            }
        }

        /// <summary>
        /// The OK handler is empty; the dialog closes through its own dismissal on a button press.
        /// </summary>
        public void ShowErrorMessage(string message, string title = "Aviso")
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetPositiveButton("OK", (sender, e) => { });

            var dialog = builder.Create();

            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
        }

        /// <summary>
        /// Clears playing first, restores the inputs through resetLabels, then moves the indicator
        /// to floor and reopens that floor as the paused one.
        /// </summary>
        public override void OnPlaybackFinished()
        {
            playing = false;

            SetMensaje(" ");

            playButton.SetImageResource(Resource.Drawable.playBtn);
            resetLabels();
            moveFloorIndicator(floor);
            resetPause();
            handlePause(true);
        }

        /// <summary>
        /// Restores time and the spinner to the values captured when Play started, then shows the
        /// persons controls again.
        /// </summary>
        void resetLabels()
        {

            time = tValue;
            timeInput.Text = time.ToString("HH:mm");
            floorInput.SetSelection(fValue - 1);
            tooglePeopleIndicator(true);
        }

        /// <summary>
        /// Expects text of the form "Piso N"; e.g. "Piso 4" parses to 4, selects spinner position 3
        /// and moves the indicator. int.Parse throws FormatException if anything other than a
        /// number remains.
        /// </summary>
        public override void setFloor(string floor)
        {
            int tempFloor = int.Parse(floor.Replace("Piso ", ""));
            floorInput.SetSelection(tempFloor - 1);
            this.floor = tempFloor;
            moveFloorIndicator(tempFloor);


            
                       

        }

        /// <summary>
        /// The message view is looked up on every call; callers pass a single space to blank it.
        /// </summary>
        public override void SetMensaje(string msj)
        {
            TextView t = FindViewById<TextView>(Resource.Id.textMessage);
            t.Text = msj;
            

           
        }

        /// <summary>
        /// DateTime.Parse throws FormatException on unparsable text; the text is displayed as
        /// given, not reformatted to HH:mm.
        /// </summary>
        public override void setTime(string time)
        {
            this.time = DateTime.Parse(time);
            timeInput.Text = time;
        }

        public override void ShowError(string message)
        {
            ShowErrorMessage(message, "Error de ejecución");
        }




        /// <summary>
        /// Switches all seven floor images to their closed drawables.
        /// </summary>
        public void resetPause()
        {
            for (int i = 1; i <= 7; i++)
            {
                getFloorImage(i).SetImageResource(getFloorResource(i, false));
            }
        }

        /// <summary>
        /// Pausing records floor as pausedFloor and opens its image; resuming hides the persons
        /// controls and closes the image at pausedFloor. The persons controls are shown only while
        /// paused.
        /// </summary>
        public override void handlePause(bool isPause)
        {
            if (isPause)
            {
                tooglePeopleIndicator(true);

                pausedFloor = floor;
                getFloorImage(pausedFloor).SetImageResource(getFloorResource(pausedFloor, true));
                return;
            }
            tooglePeopleIndicator(false);
            getFloorImage(pausedFloor).SetImageResource(getFloorResource(pausedFloor, false));
        }

        /// <summary>
        /// Builds the drawable name from the floor number and resolves it by name; e.g. floor 3
        /// open gives l_3_open. GetIdentifier returns 0 when no such drawable exists.
        /// </summary>
        int getFloorResource(int floor, bool open)
        {
            var imageName = "";
            if (open)
            {
                imageName = $"l_{floor}_open";
            }
            else
            {
                imageName = $"l_{floor}_closed";
            }


            return Resources.GetIdentifier(imageName, "drawable", PackageName);
        }

        /// <summary>
        /// Only floor 1's image is measured here, and moveFloorIndicator changes only Y, so this X
        /// is kept for every floor.
        /// </summary>
        void AdjustIndicatorBounds() {

            ImageView image = getFloorImage(1);

            float[] matrix = new float[9];

            image.ImageMatrix.GetValues(matrix);
            // The horizontal scale the ImageView applies to its drawable, read from the image
            // matrix.
            float scaleX = matrix[Android.Graphics.Matrix.MscaleX];


            float w = image.Drawable.IntrinsicWidth * scaleX;

            View content = FindViewById(Resource.Id.content);

            // Gap between the view's edge and the centred drawable; e.g. a 400 px view showing a
            // 200 px drawable at scale 1.5 draws 300 px, leaving 50 px on each side.
            var leftOffset = (image.MeasuredWidth - image.Drawable.IntrinsicWidth * scaleX) / 2;

            // Continuing the example, x = content X + 50 + 33 (0.11 of 300) - indicator width - 1.
            var x = content.GetX() + leftOffset + w * 0.11 - indicatorContainer.MeasuredWidth - 1;

            indicatorContainer.SetX((float)x);
        }

        /// <summary>
        /// Changes only the indicator's Y; floor must be 1 to 7, because getFloorImage returns null
        /// otherwise and the image is used at once.
        /// </summary>
        public void moveFloorIndicator(int floor) {

            var image = getFloorImage(floor);


            float[] matrix = new float[9];

            image.ImageMatrix.GetValues(matrix);
            float scaleY = matrix[Android.Graphics.Matrix.MscaleY];


            float h = image.Drawable.IntrinsicHeight * scaleY;

            View content = FindViewById(Resource.Id.content);


            // Vertical counterpart of leftOffset: the empty band above the centred drawable.
            var topOffset = (image.MeasuredHeight - image.Drawable.IntrinsicHeight * scaleY) / 2;

            // The point is 0.47 of the drawn height below the drawable's top, offset by the
            // content and image Y, and subtracting the indicator height puts its bottom edge
            // there. E.g. h 200, topOffset 10 and image Y 300 give y = content Y + 300 + 10 + 94 -
            // indicator height.
            var y = content.GetY() + image .GetY() + topOffset + (h*0.47) - indicatorContainer.MeasuredHeight;


            indicatorContainer.SetY((float)y);
        }

        /// <summary>
        /// Maps 1 to 7 onto the floor fields; any other number returns null.
        /// </summary>
        public ImageView getFloorImage(int floor) {
            switch (floor) {
                case 1:
                    return floor_1;
                case 2:
                    return floor_2;
                case 3:
                    return floor_3;
                case 4:
                    return floor_4;
                case 5:
                    return floor_5;
                case 6:
                    return floor_6;
                case 7:
                    return floor_7;
                default:
                    return null;
            }
        }

    }
}
