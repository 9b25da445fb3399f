using UnityEngine;

public class DialogPanel : MonoBehaviour {

	private ConfirmAction confirmAction;

	public void Show(ConfirmAction confirmAction) {
		this.confirmAction = confirmAction;
		gameObject.SetActive(true);
	}

	public void Confirm() {
		if (confirmAction != null) {
			confirmAction();//realiza la acción : "Borrar mundo" por ej
		}
		gameObject.SetActive(false);//cierra el panel de dialogo
	}

	public void Cancel() {
		confirmAction = null;
		gameObject.SetActive(false);
	}

}
