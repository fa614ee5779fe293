/*
 * Options screen: shows the SoundManager volumes on two sliders and writes slider changes back.
 * Two buttons switch between the two control types, and their sprites mark the selected one.
 * Settings are saved whenever the screen is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Option : MonoBehaviour {
    [SerializeField] Sprite[] controlSprites;
    [SerializeField] Button[] controlImages;
    [SerializeField] Slider musicSlider;
    [SerializeField] Slider sfxSlider;

    void Start(){
        musicSlider.value = SoundManager.audioVolume[SoundType.music.ToString()];
        sfxSlider.value = SoundManager.audioVolume[SoundType.sfx.ToString()];
        musicSlider.onValueChanged.AddListener((a)=>{
            SliderChanged(SoundType.music, musicSlider.value);
        });
        sfxSlider.onValueChanged.AddListener((a)=>{
            SliderChanged(SoundType.sfx, sfxSlider.value);
        });
        for (int i = 0; i < controlImages.Length; i++)
        {
            // Copies the loop index so each click handler keeps its own value instead of sharing
            // i.
            int x = i;
            controlImages[i].onClick.AddListener(()=>{
                changeControl(x);
            });
        }
        changeControl((int)DataStorage.instance.currentData.optionData.controlType);
        
    }

    void changeControl(int x){
        if(x == 0){
            DataStorage.instance.currentData.optionData.controlType = ControlType.normal;
        }else{
            DataStorage.instance.currentData.optionData.controlType = ControlType.enhanced;
        }
        // Uses 1-x as the other button, so exactly two buttons are expected; sprite 0 marks the
        // unselected one and sprite 1 the chosen one.
        controlImages[1-x].image.sprite = controlSprites[0];
        controlImages[x].image.sprite = controlSprites[1];
    }

    void SliderChanged(SoundType soundType, float x){
        SoundManager.audioVolume[soundType.ToString()] = x;
    }

    void OnDisable(){
        DataStorage.instance.Save();
    }

    public void ResetStory(){
        // Clears the list of finished conversations and saves at once.
        DataStorage.instance.currentData.doneConversation = new List<string>();
        DataStorage.instance.Save();
    }
}
