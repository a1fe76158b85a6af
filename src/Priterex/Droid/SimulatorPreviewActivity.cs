/*
 * Steps one instruction at a time through the same seven-floor picture, instead of running a
 * compiled program. Each of the up, down and pause buttons asks a shared NewCompiler for a single
 * output instruction. It hands that one-item list to NewPlayer with the current time and spinner
 * floor, then advances the displayed time by a minute. NewPlayer is given this activity and
 * reports back through the NewPlayerController overrides, which move the indicator and update
 * floor, time and message. Floor images and indicator placement use the same open and closed
 * drawables and layout math as SimulatorActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Priterex.Droid;
using Priterex.Models;
using Newtonsoft.Json;
using Rompi.Model;
using Rompi.Service;

namespace Priterex.Droid
{
    /// <summary>
    /// Landscape-only; its layout activity_previewsimulator provides the arribaBtn, abajoBtn and
    /// pausaBtn buttons used below.
    /// </summary>
    [Activity(Label = "Simulador", ScreenOrientation = ScreenOrientation.Landscape)]
    public class SimulatorPreviewActivity : NewPlayerController
    {
        
        NewPlayer player;

		/// <summary>
		/// Set by the up and down buttons and cleared in OnPlaybackFinished; while set, spinner
		/// selections are ignored.
		/// </summary>
		bool playing;
		/// <summary>
		/// Floor whose image handlePause(true) last opened, so handlePause(false) closes that same
		/// image.
		/// </summary>
		int pausedFloor = 1;

		private Spinner floorInput;
        private EditText timeInput;
        private DateTime time;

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

        View indicatorContainer;
        /// <summary>
        /// Current floor, 1-based; spinner position 0 is floor 1.
        /// </summary>
        int floor = 1;

        int fValue;
        DateTime tValue;
        /// <summary>
        /// Persons count, held between 0 and 6 by the add and minus buttons.
        /// </summary>
        int persons;

        string code;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_previewsimulator);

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

            //Back button:
            FindViewById(Resource.Id.root).FindViewById(Resource.Id.chatButtonLeftSide).Click += delegate
            {
                Finish();
            };


            time = DateTime.Now;

            timeInput.Text = time.ToString("HH:mm");

            timeInput.Click += delegate
            {
                // The callback's time parameter shadows the field, so this.time stores the choice;
                // the picker opens at the current time.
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
            // While idle, a new selection closes all floor images, moves the indicator and opens
            // the chosen floor; e.g. position 4 gives floor 5.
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
                // Further presses at 6 do nothing.
                if (persons < 6)
                {
                    persons++;
                    ChangePeopleValue(persons);
                }
            };

            minusButton.Click += delegate
            {
                // The count never drops below 0.
                if (persons > 0)
                {
                    persons--;
                    ChangePeopleValue(persons);
                }
            };

            // Created once and shared by the three button handlers, which only call
            // makeOutputInstruction on it.
            Rompi.Service.NewCompiler compiler = new NewCompiler();

            // Sets playing so spinner changes are ignored, then closes the paused floor and hides
            // the persons controls. It runs one "up" instruction from the spinner's floor and
            // moves the clock on by a minute; e.g. 10:15 becomes 10:16.
            FindViewById(Resource.Id.arribaBtn).Click += delegate
            {
				playing = true;
                var instructions = new System.Collections.Generic.List<Rompi.Model.Instruction>();

                instructions.Add(compiler.makeOutputInstruction("up"));
                handlePause(false);
                player.ejecutar(instructions, time, floorInput.SelectedItemPosition + 1);
                time = time.AddSeconds(60);
                timeInput.Text = time.ToString("HH:mm");
            };


            // Same sequence as the up button, with a "down" instruction.
            FindViewById(Resource.Id.abajoBtn).Click += delegate
            {
				playing = true;
                var instructions = new System.Collections.Generic.List<Rompi.Model.Instruction>();
                instructions.Add(compiler.makeOutputInstruction("down"));
                handlePause(false);
                player.ejecutar(instructions, time, floorInput.SelectedItemPosition + 1);
                time = time.AddSeconds(60);
                timeInput.Text = time.ToString("HH:mm");
            };


            // Runs a "pause" instruction and advances the clock without setting playing or calling
            // handlePause(false), so the spinner handler stays active and the floor images are
            // left as they are.
            FindViewById(Resource.Id.pausaBtn).Click += delegate
            {
                var instructions = new System.Collections.Generic.List<Rompi.Model.Instruction>();
                instructions.Add(compiler.makeOutputInstruction("pause"));
                player.ejecutar(instructions, time, floorInput.SelectedItemPosition + 1);
                time = time.AddSeconds(60);
                timeInput.Text = time.ToString("HH:mm");
            };

            // Posted so it runs after layout, when the measured sizes and the image matrix used
            // for placement are available.
            FindViewById(Resource.Id.linearLayout15).Post(delegate
            {
                AdjustIndicatorBounds();
                moveFloorIndicator(1);
                handlePause(true);
            });
        }

        /// <summary>
        /// Every persons change goes through here, so the label and the player stay in step.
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
        /// The empty OK handler relies on the dialog's own dismissal on a button press.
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
        /// Only clears playing and the message; the time, floor and indicator stay where the last
        /// step left them, ready for the next button press.
        /// </summary>
        public override void OnPlaybackFinished()
        {
            playing = false;

            SetMensaje(" ");

        }

        /// <summary>
        /// Strips the "Piso " prefix; e.g. "Piso 2" gives 2 and spinner position 1. int.Parse
        /// throws FormatException if anything non-numeric remains.
        /// </summary>
        public override void setFloor(string floor)
        {
            int tempFloor = int.Parse(floor.Replace("Piso ", ""));
            floorInput.SetSelection(tempFloor - 1);
            this.floor = tempFloor;
            moveFloorIndicator(tempFloor);

                       

        }

        /// <summary>
        /// The message view is looked up on each call; a single space blanks the message.
        /// </summary>
        public override void SetMensaje(string msj)
        {
            TextView t = FindViewById<TextView>(Resource.Id.textMessage);
            t.Text = msj;
            

           
        }

        /// <summary>
        /// DateTime.Parse throws FormatException on unparsable text; the text is shown unchanged,
        /// not reformatted to HH:mm.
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
        /// Closes all seven floor images.
        /// </summary>
        public void resetPause()
        {
            for (int i = 1; i <= 7; i++)
            {
                getFloorImage(i).SetImageResource(getFloorResource(i, false));
            }
        }

        /// <summary>
        /// Pausing shows the persons controls and opens the image at floor, remembered in
        /// pausedFloor; resuming hides the controls and closes that remembered image.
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
        /// Resolves a drawable by its built name; e.g. floor 6 closed gives l_6_closed.
        /// GetIdentifier yields 0 for a missing name.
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
        /// Computes the indicator's X once from floor 1's image; moveFloorIndicator changes only Y,
        /// so this X holds for every floor.
        /// </summary>
        void AdjustIndicatorBounds() {

            ImageView image = getFloorImage(1);

            float[] matrix = new float[9];

            image.ImageMatrix.GetValues(matrix);
            float scaleX = matrix[Android.Graphics.Matrix.MscaleX];


            float w = image.Drawable.IntrinsicWidth * scaleX;

            View content = FindViewById(Resource.Id.content);

            // Margin beside the centred drawable; e.g. a 300 px view showing a 100 px drawable at
            // scale 2 draws 200 px, leaving 50 px.
            var leftOffset = (image.MeasuredWidth - image.Drawable.IntrinsicWidth * scaleX) / 2;

            // Continuing the example, x = content X + 50 + 22 (0.11 of 200) - indicator width - 1,
            // which puts the indicator's right edge just left of that point.
            var x = content.GetX() + leftOffset + w * 0.11 - indicatorContainer.MeasuredWidth - 1;

            indicatorContainer.SetX((float)x);
        }

        /// <summary>
        /// Floor must be 1 to 7, because getFloorImage returns null outside that range and the
        /// image is dereferenced at once.
        /// </summary>
        public void moveFloorIndicator(int floor) {

            var image = getFloorImage(floor);


            float[] matrix = new float[9];

            image.ImageMatrix.GetValues(matrix);
            float scaleY = matrix[Android.Graphics.Matrix.MscaleY];


            float h = image.Drawable.IntrinsicHeight * scaleY;

            View content = FindViewById(Resource.Id.content);


            var topOffset = (image.MeasuredHeight - image.Drawable.IntrinsicHeight * scaleY) / 2;

            // The point is 0.47 of the drawn height below the drawable's top, offset by the
            // content and image Y, and the indicator's height is subtracted so its bottom edge
            // sits there; e.g. h 150 gives 70.5 px.
            var y = content.GetY() + image .GetY() + topOffset + (h*0.47) - indicatorContainer.MeasuredHeight;


            indicatorContainer.SetY((float)y);
        }

        /// <summary>
        /// 1 to 7 map to the floor fields; anything else returns null.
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
