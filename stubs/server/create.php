<?php
// Stand-in for the account server's registration: adds the account unless its mail is used.
require __DIR__ . '/comptes.php';
$mail = $_POST['mail'] ?? '';
if (compte($fichier, $mail) !== null) {
    echo 'Cette adresse mail est déjà utilisée';
} else {
    $champs = [$mail, hash('sha384', $_POST['mdp'] ?? ''), $_POST['name'] ?? '', $_POST['username'] ?? '', $_POST['birth'] ?? '', ''];
    file_put_contents($fichier, implode("\t", $champs) . "\n", FILE_APPEND | LOCK_EX);
    echo 'Registration succesful !';
}
